/*
 * Sends parcel bookings to a carrier's JSON API and draws the matching labels in a print preview.
 * GetDaehanDeliveryKeySetting loads the logged-in office's customer id.
 * Daehan_DeliveryTrans_Ord_Total folds order lines into one request row per shipment and calls
 * GetReqAddrRfn for each row's sorting codes. TransRegBook then posts one such row to register or
 * cancel it. Every API call needs the shared token ModCjDelivery.m_s1DayToken to be non-empty
 * first, goes through GetJsonCom, and takes its endpoint from GetBaseUrl, which picks the test or
 * live host from configuration. Under the AddonZalrenex flag, addresses are checked with an
 * address-search API (GetByAddress) and reshaped with ChangeAddress.
 */
using System;
using System.Net;
using System.IO;
using System.Data;
using System.Windows;
using Newtonsoft.Json.Linq;
using System.Linq;
using MjLib;
using System.Data.SqlClient;

using System.Windows.Interop;

using System.Windows.Controls;
using ZXing;

using System.Windows.Documents;
using System.Windows.Media;
using DevExpress.Xpf.Printing;
using System.Windows.Markup;

using static System.Net.Mime.MediaTypeNames;
using System.Resources;
using System.Web;
using J3Main.BaseClasses.Report;
using System.Windows.Shapes;

namespace J3Main.BaseClasses {
    /// <summary>
    /// 대한통운 택배 
    /// </summary>
    public static class ModDaehanDelivery {

        /// <summary>
        /// GDS NM 500바이트 보다 크면 대한통운에서 오류를 냄.
        /// </summary>
        private const int GDS_NM_MAX_LENGTH = 480;

        #region 대한통운 택배 GetReqAddrRfn
        /// <summary>
        /// 대한통운 요청배송 주소/상품 조회
        /// </summary>
        /// <param name="_sDaehanKey"></param>
        /// <param name="_sAddr"></param>
        /// <returns></returns>
        public static DataTable GetReqAddrRfn(string _sDaehanKey, string _sAddr) {
            // An empty shared token ends the call before any request is built. The caller then
            // gets the same null it gets for a failed call or an empty answer, so the token has to
            // be set before this is called.
            if (ModCjDelivery.m_s1DayToken == "") {
                return null;
            }

            // Stays null on every failure path. It becomes a one-row table only when the reply has
            // RESULT_CD "S" and a non-empty DATA object.
            DataTable dtSource = null;
            JObject jResult = new JObject();
            string sLine = string.Empty;

            // The body is nested as {"DATA": {...}}. The same customer key goes into both CLNTNUM
            // and CLNTMGMCUSTCD, and ADDRESS carries the free-text address to classify.
            JObject jPostDataTotal = new JObject();
            JObject jPostData = new JObject();
            jPostData.Add("TOKEN_NUM", ModCjDelivery.m_s1DayToken);
            jPostData.Add("CLNTNUM", _sDaehanKey);
            jPostData.Add("CLNTMGMCUSTCD", _sDaehanKey);
            jPostData.Add("ADDRESS", _sAddr);

            jPostDataTotal.Add("DATA", jPostData);

            // GetBaseUrl(1) gives the ReqAddrRfn endpoint on the test or live host. Passing true
            // makes GetJsonCom add the token as an API-key header as well.
            jResult = GetJsonCom(GetBaseUrl(1), jPostDataTotal, true);

            // Null here covers three cases: an exception, which GetJsonCom has already shown in a
            // message box; a non-OK status; and an empty body.
            if (jResult == null) {
                return dtSource;
            }

            // An "E" result shows the carrier's RESULT_DETAIL in a dialog and returns null. A
            // caller that loops over many rows, such as Daehan_DeliveryTrans_Ord_Total, can
            // therefore raise one dialog per failing address.
            if (jResult["RESULT_CD"].ToString() == "E") {
                MessageBox.Show(jResult["RESULT_DETAIL"].ToString(), "확인");
                return dtSource;
            }

            if (jResult["DATA"] == null) {
                return dtSource;
            }

            // Only "S" fills the table; any other code falls through and returns null, exactly
            // like a failure.
            if (jResult["RESULT_CD"].ToString() == "S") {
                // ToArray on the DATA object yields its properties in order. Each one has a Path
                // such as "DATA.CLSFCD" and holds its value in First.
                JToken[] jArray = jResult["DATA"].ToArray<JToken>();

                if (jArray.Length > 0) {
                    dtSource = GetDaehanEmptyTable(1).Copy();
                    DataRow REQADDR_Row = dtSource.NewRow();

                    // Stripping the "DATA." prefix turns each property name into a column name;
                    // for example, Path "DATA.P2PCD" writes column P2PCD. Every returned property
                    // must therefore be one of the eight columns of table type 1, because the
                    // DataRow indexer accepts no other name.
                    foreach (JToken JRow in jArray) {
                        REQADDR_Row[JRow.Path.ToString().Replace("DATA.", "")] = JRow.First.ToString();
                    }

                    // The whole reply becomes a single row, and callers read it as Rows[0].
                    dtSource.Rows.Add(REQADDR_Row);
                }
            }

            return dtSource;
        }
        #endregion

        #region 대한통운 고유번호 조회
        /// <summary>
        /// 대한통운 고유번호 조회
        /// </summary>
        /// <param name="_sDaehanKey"></param>
        /// <param name="_sInvoiceNo"></param>
        /// <param name="_dtTable"></param>
        /// <returns></returns>
        public static bool GetReqOneGdsTrc(string _sDaehanKey, string _sInvoiceNo, out DataTable _dtTable) {
            // The out table is nulled first so that each early return leaves it with a defined
            // value.
            _dtTable = null;

            if (ModCjDelivery.m_s1DayToken == "") {
                return false;
            }

            // Any exception inside this block returns false, including an unknown column name
            // while filling rows. If the exception happens after the table is created, _dtTable is
            // left holding the partly filled table.
            try {
                JObject jResult = new JObject();
                string sLine = string.Empty;

                JObject jPostDataTotal = new JObject();
                JObject jPostData = new JObject();

                // The request carries only the token, the customer key and one invoice number,
                // under DATA.
                jPostData.Add("TOKEN_NUM", ModCjDelivery.m_s1DayToken);
                jPostData.Add("CLNTNUM", _sDaehanKey);
                jPostData.Add("INVC_NO", _sInvoiceNo);

                jPostDataTotal.Add("DATA", jPostData);

                // GetBaseUrl(2) selects the single-invoice tracking endpoint, and true adds the
                // token header.
                jResult = GetJsonCom(GetBaseUrl(2), jPostDataTotal, true);

                if (jResult == null) {
                    return false;
                }

                // An error result is shown to the user and reported as false, with _dtTable still
                // null.
                if (jResult["RESULT_CD"].ToString() == "E") {
                    MessageBox.Show(jResult["RESULT_DETAIL"].ToString(), "확인");
                    return false;
                }

                if (jResult["DATA"] == null) {
                    return false;
                }

                JToken[] jArray = jResult["DATA"].ToArray<JToken>();

                // An empty DATA skips the table entirely, so the method returns true with _dtTable
                // null. Callers have to check both the return value and the table.
                if (jArray.Length > 0) {
                    _dtTable = GetDaehanEmptyTable(2).Copy();

                    // The "Daehan택배연동서버" setting, treated as "0" when unset, decides how DATA is
                    // read. At "0" it is one object whose properties fill a single row; with any
                    // other value, each element of DATA is one scan event and becomes its own row.
                    if (GVar.ConfigDB.GetValue("Daehan택배연동서버", "0") == "0") {
                        DataRow REQADDR_Row = _dtTable.NewRow();
                        foreach (JToken JRow in jArray) {
                            // Uses the same Path-to-column mapping as GetReqAddrRfn, here against
                            // the nine columns of table type 2; for example, "DATA.CRG_ST_NM"
                            // fills CRG_ST_NM.
                            REQADDR_Row[JRow.Path.ToString().Replace("DATA.", "")] = JRow.First.ToString();
                        }

                        _dtTable.Rows.Add(REQADDR_Row);
                    } else {

                        // Each element is read key by key. A key the element lacks leaves that
                        // column DBNull instead of throwing, and extra keys in the element are
                        // ignored.
                        foreach (JToken jitem in jArray) {
                            DataRow REQADDR_Row = _dtTable.NewRow();

                            if (jitem["CRG_ST"] != null) {
                                REQADDR_Row["CRG_ST"] = jitem["CRG_ST"].ToString();
                            }
                            if (jitem["CRG_ST_NM"] != null) {
                                REQADDR_Row["CRG_ST_NM"] = jitem["CRG_ST_NM"].ToString();
                            }
                            if (jitem["SCAN_YMD"] != null) {
                                REQADDR_Row["SCAN_YMD"] = jitem["SCAN_YMD"].ToString();
                            }
                            if (jitem["SCAN_HOUR"] != null) {
                                REQADDR_Row["SCAN_HOUR"] = jitem["SCAN_HOUR"].ToString();
                            }
                            if (jitem["DEALT_BRAN_NM"] != null) {
                                REQADDR_Row["DEALT_BRAN_NM"] = jitem["DEALT_BRAN_NM"].ToString();
                            }
                            if (jitem["DEALT_BRAN_TEL"] != null) {
                                REQADDR_Row["DEALT_BRAN_TEL"] = jitem["DEALT_BRAN_TEL"].ToString();
                            }
                            if (jitem["DEALT_EMP_NM"] != null) {
                                REQADDR_Row["DEALT_EMP_NM"] = jitem["DEALT_EMP_NM"].ToString();
                            }
                            if (jitem["DEALT_EMP_TEL"] != null) {
                                REQADDR_Row["DEALT_EMP_TEL"] = jitem["DEALT_EMP_TEL"].ToString();
                            }
                            if (jitem["ACPTR_NM"] != null) {
                                REQADDR_Row["ACPTR_NM"] = jitem["ACPTR_NM"].ToString();
                            }

                            _dtTable.Rows.Add(REQADDR_Row);
                        }
                    }

                }
            } catch (Exception) {
                return false;
            }
            // True means the call went through without an error code; it does not mean that any
            // rows were found.
            return true;
        }
        #endregion

        #region 대한통운 송장번호 한개 조회
        /// <summary>
        /// 대한통운 송장번호 한개 조회
        /// </summary>
        /// <param name="_sDaehanKey"></param>
        /// <returns></returns>
        public static string GetReqInvcNo(string _sDaehanKey) {
            // Returns null for a missing token, a failed call, an "E" result or an absent DATA. It
            // returns an empty string when DATA exists without an INVC_NO property, so callers
            // must test for both.
            if (ModCjDelivery.m_s1DayToken == "") {
                return null;
            }

            JObject jResult = new JObject();
            string sLine = string.Empty;
            string getvalue = string.Empty;

            JObject jPostDataTotal = new JObject();
            JObject jPostData = new JObject();
            // Only the token and the customer key are sent; the number that comes back is chosen
            // on the carrier's side.
            jPostData.Add("TOKEN_NUM", ModCjDelivery.m_s1DayToken);
            jPostData.Add("CLNTNUM", _sDaehanKey);

            jPostDataTotal.Add("DATA", jPostData);

            // GetBaseUrl(3) is the ReqInvcNo endpoint, and true adds the token header.
            jResult = GetJsonCom(GetBaseUrl(3), jPostDataTotal, true);

            if (jResult == null) {
                return null;
            }

            if (jResult["RESULT_CD"].ToString() == "E") {
                MessageBox.Show(jResult["RESULT_DETAIL"].ToString(), "확인");
                return null;
            }

            if (jResult["DATA"] == null) {
                return null;
            }

            JToken[] jArray = jResult["DATA"].ToArray<JToken>();

            if (jArray.Length > 0) {
                // The properties are scanned for the one whose Path is exactly "DATA.INVC_NO", and
                // its value is returned as a string.
                foreach (JToken JRow in jArray) {
                    if (JRow.Path.ToString() == "DATA.INVC_NO") {
                        getvalue = JRow.First.ToString();
                    }
                }
            }
            return getvalue;
        }
        #endregion

        #region 대한통운 택배 신규,취소 등록
        /// <summary>
        /// 대한통운 택배 신규,취소 등록[대한통운 직거래 방식]
        /// </summary>
        /// <param name="_sDaehanKey"></param>
        /// <param name="_nRow"></param>
        /// <param name="_sErrMsg"></param>
        /// <param name="_bCancelYn"></param>
        /// <returns></returns>
        public static bool TransRegBook(string _sDaehanKey, DataRow _nRow, out string _sErrMsg, bool _bCancelYn = false) {
            // bRtn turns true only when a reply arrives and its RESULT_CD is not "E".
            bool bRtn = false;
            _sErrMsg = string.Empty;

            // This is the only failure that fills _sErrMsg before a request is made. A null reply
            // later returns false with _sErrMsg still empty, because GetJsonCom reports its own
            // exceptions in a dialog.
            if (ModCjDelivery.m_s1DayToken == "") {
                _sErrMsg = "에러:1DAY 토큰값이 없습니다.";
                return bRtn;
            }

            JObject jResult = new JObject();
            string sLine = string.Empty;
            string sAPIURL = string.Empty;

            JObject jPostDataTotal = new JObject();
            JObject jPostData = new JObject();
            JObject jPostDataItem = new JObject();
            JArray jArray = new JArray();

            // Each field is copied by name from _nRow with ToString, so the row must carry every
            // column listed here; rows from GetGodo5DaehanDeliveryEmptyTable do. Double columns
            // such as FRT or BOX_QTY go out in their string form, e.g. 2700.0 as "2700", and
            // DBNull values go out as empty strings.
            jPostData.Add("TOKEN_NUM", ModCjDelivery.m_s1DayToken);
            // The customer key travels as CUST_ID in this call, not as CLNTNUM as in the lookup
            // calls above.
            jPostData.Add("CUST_ID", _sDaehanKey);
            jPostData.Add("RCPT_YMD", _nRow["RCPT_YMD"].ToString());
            jPostData.Add("CUST_USE_NO", _nRow["CUST_USE_NO"].ToString());
            jPostData.Add("RCPT_DV", _nRow["RCPT_DV"].ToString());
            jPostData.Add("WORK_DV_CD", _nRow["WORK_DV_CD"].ToString());
            jPostData.Add("REQ_DV_CD", _nRow["REQ_DV_CD"].ToString());
            jPostData.Add("MPCK_KEY", _nRow["MPCK_KEY"].ToString());
            jPostData.Add("CAL_DV_CD", _nRow["CAL_DV_CD"].ToString());
            jPostData.Add("FRT_DV_CD", _nRow["FRT_DV_CD"].ToString());
            jPostData.Add("CNTR_ITEM_CD", _nRow["CNTR_ITEM_CD"].ToString());
            jPostData.Add("BOX_TYPE_CD", _nRow["BOX_TYPE_CD"].ToString());
            jPostData.Add("BOX_QTY", _nRow["BOX_QTY"].ToString());
            jPostData.Add("FRT", _nRow["FRT"].ToString());
            jPostData.Add("CUST_MGMT_DLCM_CD", _nRow["CUST_MGMT_DLCM_CD"].ToString());
            jPostData.Add("SENDR_NM", _nRow["SENDR_NM"].ToString());
            jPostData.Add("SENDR_TEL_NO1", _nRow["SENDR_TEL_NO1"].ToString());
            jPostData.Add("SENDR_TEL_NO2", _nRow["SENDR_TEL_NO2"].ToString());
            jPostData.Add("SENDR_TEL_NO3", _nRow["SENDR_TEL_NO3"].ToString());
            jPostData.Add("SENDR_CELL_NO1", _nRow["SENDR_CELL_NO1"].ToString());
            jPostData.Add("SENDR_CELL_NO2", _nRow["SENDR_CELL_NO2"].ToString());
            jPostData.Add("SENDR_CELL_NO3", _nRow["SENDR_CELL_NO3"].ToString());
            jPostData.Add("SENDR_SAFE_NO1", _nRow["SENDR_SAFE_NO1"].ToString());
            jPostData.Add("SENDR_SAFE_NO2", _nRow["SENDR_SAFE_NO2"].ToString());
            jPostData.Add("SENDR_SAFE_NO3", _nRow["SENDR_SAFE_NO3"].ToString());
            jPostData.Add("SENDR_ZIP_NO", _nRow["SENDR_ZIP_NO"].ToString());
            jPostData.Add("SENDR_ADDR", _nRow["SENDR_ADDR"].ToString());
            jPostData.Add("SENDR_DETAIL_ADDR", _nRow["SENDR_DETAIL_ADDR"].ToString());
            jPostData.Add("RCVR_NM", _nRow["RCVR_NM"].ToString());
            jPostData.Add("RCVR_TEL_NO1", _nRow["RCVR_TEL_NO1"].ToString());
            jPostData.Add("RCVR_TEL_NO2", _nRow["RCVR_TEL_NO2"].ToString());
            jPostData.Add("RCVR_TEL_NO3", _nRow["RCVR_TEL_NO3"].ToString());
            jPostData.Add("RCVR_CELL_NO1", _nRow["RCVR_CELL_NO1"].ToString());
            jPostData.Add("RCVR_CELL_NO2", _nRow["RCVR_CELL_NO2"].ToString());
            jPostData.Add("RCVR_CELL_NO3", _nRow["RCVR_CELL_NO3"].ToString());
            jPostData.Add("RCVR_SAFE_NO1", _nRow["RCVR_SAFE_NO1"].ToString());
            jPostData.Add("RCVR_SAFE_NO2", _nRow["RCVR_SAFE_NO2"].ToString());
            jPostData.Add("RCVR_SAFE_NO3", _nRow["RCVR_SAFE_NO3"].ToString());
            jPostData.Add("RCVR_ZIP_NO", _nRow["RCVR_ZIP_NO"].ToString());
            jPostData.Add("RCVR_ADDR", _nRow["RCVR_ADDR"].ToString());
            jPostData.Add("RCVR_DETAIL_ADDR", _nRow["RCVR_DETAIL_ADDR"].ToString());
            jPostData.Add("ORDRR_NM", _nRow["ORDRR_NM"].ToString());
            jPostData.Add("ORDRR_TEL_NO1", _nRow["ORDRR_TEL_NO1"].ToString());
            jPostData.Add("ORDRR_TEL_NO2", _nRow["ORDRR_TEL_NO2"].ToString());
            jPostData.Add("ORDRR_TEL_NO3", _nRow["ORDRR_TEL_NO3"].ToString());
            jPostData.Add("ORDRR_CELL_NO1", _nRow["ORDRR_CELL_NO1"].ToString());
            jPostData.Add("ORDRR_CELL_NO2", _nRow["ORDRR_CELL_NO2"].ToString());
            jPostData.Add("ORDRR_CELL_NO3", _nRow["ORDRR_CELL_NO3"].ToString());
            jPostData.Add("ORDRR_SAFE_NO1", _nRow["ORDRR_SAFE_NO1"].ToString());
            jPostData.Add("ORDRR_SAFE_NO2", _nRow["ORDRR_SAFE_NO2"].ToString());
            jPostData.Add("ORDRR_SAFE_NO3", _nRow["ORDRR_SAFE_NO3"].ToString());
            jPostData.Add("ORDRR_ZIP_NO", _nRow["ORDRR_ZIP_NO"].ToString());
            jPostData.Add("ORDRR_ADDR", _nRow["ORDRR_ADDR"].ToString());
            jPostData.Add("ORDRR_DETAIL_ADDR", _nRow["ORDRR_DETAIL_ADDR"].ToString());
            // INVC_NO is the invoice number carried on the row; Daehan_DeliveryTrans_Ord_Total
            // fills it from invoiceno_det_moto.
            jPostData.Add("INVC_NO", _nRow["INVC_NO"].ToString());
            jPostData.Add("ORI_INVC_NO", _nRow["ORI_INVC_NO"].ToString());
            jPostData.Add("ORI_ORD_NO", _nRow["ORI_ORD_NO"].ToString());
            jPostData.Add("COLCT_EXPCT_YMD", _nRow["COLCT_EXPCT_YMD"].ToString());
            jPostData.Add("COLCT_EXPCT_HOUR", _nRow["COLCT_EXPCT_HOUR"].ToString());
            jPostData.Add("SHIP_EXPCT_YMD", _nRow["SHIP_EXPCT_YMD"].ToString());
            jPostData.Add("SHIP_EXPCT_HOUR", _nRow["SHIP_EXPCT_HOUR"].ToString());
            jPostData.Add("PRT_ST", _nRow["PRT_ST"].ToString());
            jPostData.Add("ARTICLE_AMT", _nRow["ARTICLE_AMT"].ToString());
            jPostData.Add("REMARK_1", _nRow["REMARK_1"].ToString());
            jPostData.Add("REMARK_2", _nRow["REMARK_2"].ToString());
            jPostData.Add("REMARK_3", _nRow["REMARK_3"].ToString());
            jPostData.Add("COD_YN", _nRow["COD_YN"].ToString());
            jPostData.Add("ETC_1", _nRow["ETC_1"].ToString());
            jPostData.Add("ETC_2", _nRow["ETC_2"].ToString());
            jPostData.Add("ETC_3", _nRow["ETC_3"].ToString());
            jPostData.Add("ETC_4", _nRow["ETC_4"].ToString());
            jPostData.Add("ETC_5", _nRow["ETC_5"].ToString());
            jPostData.Add("DLV_DV", _nRow["DLV_DV"].ToString());

            jPostData.Add("RCPT_SERIAL", _nRow["RCPT_SERIAL"].ToString());   // 필수 1Day API 발급 고유번호
            // The goods fields go into a separate object inside ARRAY, so each call sends exactly
            // one goods entry. A grouped shipment's product names reach the carrier joined
            // together inside GDS_NM.
            jPostDataItem.Add("MPCK_SEQ", _nRow["MPCK_SEQ"].ToString());
            jPostDataItem.Add("GDS_CD", _nRow["GDS_CD"].ToString());
            jPostDataItem.Add("GDS_NM", _nRow["GDS_NM"].ToString());
            jPostDataItem.Add("GDS_QTY", _nRow["GDS_QTY"].ToString());
            jPostDataItem.Add("UNIT_CD", _nRow["UNIT_CD"].ToString());
            jPostDataItem.Add("UNIT_NM", _nRow["UNIT_NM"].ToString());
            jPostDataItem.Add("GDS_AMT", _nRow["GDS_AMT"].ToString());
            jArray.Add(jPostDataItem);

            jPostData.Add("ARRAY", jArray);

            jPostDataTotal.Add("DATA", jPostData);

            // A cancel and a new booking send the same body to different endpoints, GetBaseUrl(7)
            // and GetBaseUrl(4). REQ_DV_CD in the row must agree with this choice;
            // Daehan_DeliveryTrans_Ord_Total sets it to "02" or "01" from its own cancel flag.
            if (_bCancelYn) {
                // 주문 취소
                sAPIURL = GetBaseUrl(7);
            } else {
                // 주문 신규
                sAPIURL = GetBaseUrl(4);
            }

            // The token goes in the request header as well as the body, because true is passed.
            jResult = GetJsonCom(sAPIURL, jPostDataTotal, true);

            if (jResult == null) {
                return bRtn;
            }

            // Any reply whose RESULT_CD is not "E" counts as success, so a code other than "S"
            // also returns true.
            if (jResult["RESULT_CD"].ToString() == "E") {
                _sErrMsg = "에러:" + jResult["RESULT_DETAIL"].ToString();
                return bRtn;
            } else {
                bRtn = true;
            }

            return bRtn;
        }
        #endregion

        #region 대한통역 Datatable 정의
        /// <summary>
        /// Builds the column layout for the two lookup replies. Type 1 holds the eight
        /// address-classification columns read by GetReqAddrRfn, and type 2 holds the nine tracking
        /// columns read by GetReqOneGdsTrc. Any other type returns a table with no columns. Callers
        /// take a Copy of the result.
        /// </summary>
        private static DataTable GetDaehanEmptyTable(int isType) {
            DataTable dtTable = new DataTable();
            switch (isType) {
                case 1:
                    dtTable.Columns.Add(new DataColumn("CLSFCD", typeof(string)));					//	할당된 분류코드
                    dtTable.Columns.Add(new DataColumn("SUBCLSFCD", typeof(string)));				//	할당된 서브 분류코드
                    dtTable.Columns.Add(new DataColumn("CLSFADDR", typeof(string)));				//	할당된 주소
                    dtTable.Columns.Add(new DataColumn("CLLDLVBRANNM", typeof(string)));			//	배달점 명
                    dtTable.Columns.Add(new DataColumn("CLLDLVEMPNM", typeof(string)));				//	배달 사원명
                    dtTable.Columns.Add(new DataColumn("CLLDLVEMPNICKNM", typeof(string)));			//	배달 사원 손글씨명
                    dtTable.Columns.Add(new DataColumn("RSPSDIV", typeof(string)));					//	배송 책임 구분
                    dtTable.Columns.Add(new DataColumn("P2PCD", typeof(string)));					//	P2P 분류 코드
                    break;
                case 2:
                    dtTable.Columns.Add(new DataColumn("CRG_ST", typeof(string)));                  //	Response Data
                    dtTable.Columns.Add(new DataColumn("CRG_ST_NM", typeof(string)));               //	Response Data
                    dtTable.Columns.Add(new DataColumn("SCAN_YMD", typeof(string)));                        //	Response Data
                    dtTable.Columns.Add(new DataColumn("SCAN_HOUR", typeof(string)));                       //	Response Data
                    dtTable.Columns.Add(new DataColumn("DEALT_BRAN_NM", typeof(string)));           //	Response Data
                    dtTable.Columns.Add(new DataColumn("DEALT_BRAN_TEL", typeof(string)));                  //	Response Data
                    dtTable.Columns.Add(new DataColumn("DEALT_EMP_NM", typeof(string)));            //	Response Data
                    dtTable.Columns.Add(new DataColumn("DEALT_EMP_TEL", typeof(string)));           //	Response Data
                    dtTable.Columns.Add(new DataColumn("ACPTR_NM", typeof(string)));                //	Response Data
                    break;
            }
            return dtTable;
        }
        #endregion

        #region 대한통운 Get Common Method
        /// <summary>
        /// 대한통운 URL을 리턴홤.
        /// </summary>
        /// <param name="isType"></param>
        /// <returns></returns>
        internal static string GetBaseUrl(int isType) {
            // Maps an endpoint number to a full URL: 0 token request, 1 address classification, 2
            // single tracking, 3 invoice number, 4 booking, 5 ReqMssGdsTrc, 6 RcvMssGdsTrcCnfrm, 7
            // cancel booking. Any other number returns an empty string, which makes
            // WebRequest.Create fail inside GetJsonCom's try block.
            string sRtn = string.Empty;

            // IsServerCheck true means the test host. It is true when the server setting read on
            // the next line is "0" or missing, and false for any other value.
            bool IsServerCheck = true;
            if (GVar.ConfigDB.GetValue("CJ택배연동서버", "0") == "0") {
                IsServerCheck = true;
            } else {
                IsServerCheck = false;
            }

            string BaseURL = "https://dxapi.cjlogistics.com:5052";
            string TestURL = "https://dxapi-dev.cjlogistics.com:5054";
            // The appSetting "CjApiUrl" (ModCjDelivery.m_sApiUrl) points both elsewhere, e.g. at 127.0.0.1 for a run here.
            if (ModCjDelivery.m_sApiUrl != "") {
                // Trimming trailing slashes leaves exactly one slash before each endpoint path
                // added below. Once the override is set, the test/live switch no longer changes
                // the host, because both names hold the same value.
                BaseURL = TestURL = ModCjDelivery.m_sApiUrl.TrimEnd('/');
            }

            // Example: with the server setting at "1", endpoint 4 resolves to the live base
            // followed by "/RegBook".
            switch (isType) {
                case 0:
                    if (IsServerCheck) {
                        sRtn = $"{TestURL}/ReqOneDayToken";
                    } else {
                        sRtn = $"{BaseURL}/ReqOneDayToken";
                    }
                    break;
                case 1:
                    if (IsServerCheck) {
                        sRtn = $"{TestURL}/ReqAddrRfn";
                    } else {
                        sRtn = $"{BaseURL}/ReqAddrRfn";
                    }
                    break;
                case 2:
                    if (IsServerCheck) {
                        sRtn = $"{TestURL}/ReqOneGdsTrc";
                    } else {
                        sRtn = $"{BaseURL}/ReqOneGdsTrc";
                    }
                    break;
                case 3:
                    if (IsServerCheck) {
                        sRtn = $"{TestURL}/ReqInvcNo";
                    } else {
                        sRtn = $"{BaseURL}/ReqInvcNo";
                    }
                    break;
                case 4:
                    if (IsServerCheck) {
                        sRtn = $"{TestURL}/RegBook";
                    } else {
                        sRtn = $"{BaseURL}/RegBook";
                    }
                    break;
                case 5:
                    if (IsServerCheck) {
                        sRtn = $"{TestURL}/ReqMssGdsTrc";
                    } else {
                        sRtn = $"{BaseURL}/ReqMssGdsTrc";
                    }
                    break;
                case 6:
                    if (IsServerCheck) {
                        sRtn = $"{TestURL}/RcvMssGdsTrcCnfrm";
                    } else {
                        sRtn = $"{BaseURL}/RcvMssGdsTrcCnfrm";
                    }
                    break;
                case 7:
                    if (IsServerCheck) {
                        sRtn = $"{TestURL}/CnclBook";
                    } else {
                        sRtn = $"{BaseURL}/CnclBook";
                    }
                    break;
            }
            return sRtn;
        }

        /// <summary>
        /// 대한통운 Json 데이터 송수신.
        /// </summary>
        /// <param name="_sBaseUrl"></param>
        /// <param name="_jPostParam"></param>
        /// <param name="_bAddHeaderYn"></param>
        /// <returns></returns>
        private static JObject GetJsonCom(string _sBaseUrl, JObject _jPostParam, bool _bAddHeaderYn = false) {
            // Posts _jPostParam as JSON and parses the reply into a JObject. Every failure ends in
            // null, and exceptions are shown to the user in a message box first.
            try {
                // This sets the process-wide protocol list, so it also applies to every other
                // request the process makes after this point.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 |
                                                        SecurityProtocolType.Tls13;

                // Each call builds a fresh request; this method neither retries nor changes the
                // timeout.
                HttpWebRequest objHttpWebRequest = (HttpWebRequest)WebRequest.Create(_sBaseUrl);
                objHttpWebRequest.Method = "POST";
                objHttpWebRequest.ContentType = "application/json";
                objHttpWebRequest.Accept = "application/json";

                if (_bAddHeaderYn) {
                    // The header value is the same shared token that also goes in the body as
                    // TOKEN_NUM. Every caller in this class passes true.
                    objHttpWebRequest.Headers.Add("CJ-Gateway-APIKey", ModCjDelivery.m_s1DayToken);
                }

                // Writing the JObject calls its ToString, which produces the JSON text. Closing
                // the writer also closes the request stream, and that has to happen before
                // GetResponse is called.
                StreamWriter objStreamWriter = new StreamWriter(objHttpWebRequest.GetRequestStream());
                objStreamWriter.Write(_jPostParam);
                objStreamWriter.Close();

                string sResult = string.Empty;
                // GetResponse throws for error statuses such as 4xx and 5xx, so those reach the
                // catch. The OK check below only filters other success codes, which leave sResult
                // empty and return null.
                using (HttpWebResponse objHttpWebResponse = (HttpWebResponse)objHttpWebRequest.GetResponse()) {
                    using (StreamReader streamReader = new StreamReader(objHttpWebResponse.GetResponseStream())) {
                        if (objHttpWebResponse.StatusCode == HttpStatusCode.OK) {
                            sResult = streamReader.ReadToEnd();
                        }

                        if (sResult.Equals(string.Empty)) {
                            return null;
                        }

                        // JObject.Parse throws when the body is not a JSON object, for example a
                        // top-level array, and that also ends in the catch.
                        JObject jReturn = JObject.Parse(sResult);
                        return jReturn;
                    }
                }
            } catch (Exception ex) {
                // The dialog title comes from a resource string. The method then falls through to
                // return null.
                MessageBox.Show(ex.Message, Properties.Resources.Str01055);
            }
            return null;
        }

        /// <summary>
        /// DB의 대한통운택배 사원 정보를 가지고 온다.
        /// </summary>
        /// <param name="_dtTable"></param>
        /// <param name="_bMsgYn"></param>
        /// <returns></returns>
        public static bool GetDaehanDeliveryKeySetting(out DataTable _dtTable, bool _bMsgYn = false) {
            // iResult records why the check failed: 0 means no usable row, 1 a blank customer id,
            // and 2 a blank business number. It only decides which message is shown when _bMsgYn
            // is true.
            int iResult = 0;
            bool bError = false;
            string sQuery = string.Empty;

            _dtTable = null;

            // The row is selected by the logged-in user's office code. Hyphens are removed from
            // the business number inside the SQL, so a value stored with hyphens comes back as
            // digits only.
            sQuery = "SELECT";
            sQuery += " a.ocode, a.custid, REPLACE(b.comp_sn, '-', '') AS comp_sn";
            sQuery += " FROM Daehan_invoice_key AS a";
            sQuery += " INNER JOIN offices AS b ON a.ocode = b.code";
            sQuery += " WHERE";
            sQuery += " a.ocode = " + GVar.LoginUser.OfficeCode.ToString();

            _dtTable = GVar.Db.GetDataTable(sQuery, true, false);

            // A null table returns false at once, without a message even when _bMsgYn is true.
            if (_dtTable == null) {
                iResult = 0;
                bError = true;
                return false;
            }
            
            // Only the first row is checked.
            if (_dtTable.Rows.Count > 0) {
                DataRow dr = _dtTable.Rows[0];
                String CustomerId = dr["custid"].ToString();
                String Comp_sn = dr["comp_sn"].ToString();


                // 대한택배사 거래처가 없다.
                if (CustomerId == "") {
                    iResult = 1;
                    bError = true;

                    // Clearing the rows but keeping the schema means a caller that ignores the
                    // return value still finds Rows.Count 0.
                    _dtTable.Clear(); //datatable을 지운다.
                }

                // 대한통운택배용 거래처 사업자번호가 없다.
                if (Comp_sn == "") {
                    // This runs after the customer-id check. When both values are blank, iResult
                    // ends at 2 and only the business-number message appears.
                    iResult = 2;
                    bError = true;

                    _dtTable.Clear(); //datatable을 지운다.
                }
            } else {
                // An office with no row is reported with code 0.
                iResult = 0;
                bError = true;
            }

            // 에러 메시지
            if (_bMsgYn) {
                if (bError) {
                    switch (iResult) {
                        case 0:
                            MessageBox.Show("로그인한 사업장으로 CJ택배 연동정보가\n등록되지 않았습니다.\n확인 후 다시 시도하여 주십시오.", "확인");
                        break;
                        case 1:
                            MessageBox.Show("로그인한 사업장의 CJ택배 연동정보 중\n[CJ택배ID]가 공백입니다.\n확인 후 다시 시도하여 주십시오.", "확인");
                        break;
                        case 2:
                            MessageBox.Show("로그인한 사업장의 \n[사업자등록번호]가 등록되지 않았습니다.\n확인 후 다시 시도하여 주십시오.", "확인");
                            break;
                    }

                    return false;
                }
            }

            // Without _bMsgYn the result is the same, only without a dialog.
            return !bError;
        }

        /// <summary>
        /// 통합된 주문번호별로 송장을 생성한다.
        /// </summary>
        /// <param name="_MainTable"></param>
        /// <param name="_dtOrderTable"></param>
        /// <param name="_dtDaehanKeyRow"></param>
        /// <param name="_outTable"></param>
        /// <param name="_bSaleYn"></param>
        public static bool Daehan_DeliveryTrans_Ord_Total(DataTable _MainTable, DataTable _dtOrderTable, DataRow _dtDaehanKeyRow
                                                            , out DataTable _outTable, bool _bSaleYn = false, bool _bCancelYn = false) {
            // Folds the order lines of _MainTable into one request row per shipment and fills
            // every field TransRegBook sends. Lines stay in one group while order number, detail
            // invoice, consignee address, ship address and consignee name are unchanged and
            // invoicenum does not change. Each group's seq values are joined with ";", and its
            // product names are joined with their quantities. The first row of _dtOrderTable
            // supplies the head-office sender. Returns false when cancel history is missing or no
            // group forms.
            string sOldOrderNo = string.Empty;
            string sNewOrderNo = string.Empty;
            string sOldInvoice = string.Empty;
            string sNewInvoice = string.Empty;
            // sMidx holds the previous line's consignee_address and sInvoiceno_det_moto holds the
            // previous line's ship_addr. sNewInvoice holds the invoicenum of the output row that
            // is currently open.
            string sMidx = string.Empty;
            string sInvoiceno_det_moto = string.Empty;
            string sConsignee_address = string.Empty;
            string sShip_addr = string.Empty;
            string sInvoiceno_det_moto2 = string.Empty;
            string sConsignee_name = string.Empty;
            string sOldConsignee_name = string.Empty;
            string sTrans_Msg = string.Empty;
            // sSeqList and sPname collect the seq list and the "name qty," list of the open output
            // row. A non-empty sSeqList means a row is open and still has to be closed.
            string sSeqList = string.Empty;
            string sPname = string.Empty;

            int iCnt = 0;
            int i = 0;
            int iRows = 0;
            string sCancelNo = string.Empty;

            DataTable dtFilter;
            DataTable dtOrderHistory = null;
            string[] telListRe;

            _outTable = null;

            // A cancel reuses the customer number saved with the original booking, looked up by
            // the first line's invoiceno_det_moto. Every output row then carries that same number.
            // If no stored booking is found, the method returns false before any grouping.
            if (_bCancelYn) {
                sCancelNo = $"SELECT a.custuseno FROM cj_invoice AS a WHERE a.invc_no = '{_MainTable.Rows[0]["invoiceno_det_moto"].ToString().Replace("'", "''")}'";
                dtOrderHistory = GVar.Db.GetDataTable(sCancelNo, true, false);

                if (dtOrderHistory == null) {
                    return false;
                }

                if (dtOrderHistory.Rows.Count == 0) {
                    return false;
                }
            }

            // The work table keeps _MainTable's schema and adds the seq list and the goods count.
            // Later address rewrites change these work rows; _MainTable itself is only read.
            dtFilter = _MainTable.Clone();
            dtFilter.Columns.Add(new DataColumn("detail_sno_temp", typeof(string)));
            dtFilter.Columns.Add(new DataColumn("goodscnt", typeof(int)));

            for (iRows = 0; iRows < _MainTable.Rows.Count; iRows++) {
                DataRow newRow = _MainTable.Rows[iRows];

                // These five values form the grouping key that is compared with the previous line.
                sNewOrderNo = newRow["midx"].ToString();
                sConsignee_address = newRow["consignee_address"].ToString().Trim();
                sShip_addr = newRow["ship_addr"].ToString().Trim();
                sInvoiceno_det_moto2 = newRow["invoiceno_det_moto"].ToString();
                sConsignee_name = newRow["consignee_name"].ToString();
                
                // A change in any key part can start a new group. The previous address, ship
                // address and name compared here are still those of the line before, because they
                // are updated only after this block.
                if (sNewOrderNo != sOldOrderNo
                    || sOldInvoice != sInvoiceno_det_moto2
                    || sMidx != sConsignee_address
                    || sInvoiceno_det_moto != sShip_addr
                    || sConsignee_name != sOldConsignee_name) {

                    // Clearing sNewInvoice makes the test below open a new row whenever this line
                    // has any invoicenum, or when its address, ship address or name differs from
                    // the previous line.
                    sNewInvoice = string.Empty;
                    sTrans_Msg = newRow["invoicenum"].ToString();

                    if (sTrans_Msg != sNewInvoice 
                        || sMidx != sConsignee_address
                        || sInvoiceno_det_moto != sShip_addr
                        || sConsignee_name != sOldConsignee_name) {
                        // Closes the previously opened row: it writes the row's seq list, its
                        // joined product names without the trailing comma, and goodscnt. The
                        // freight-name test here looks at the incoming line, not at the row being
                        // closed.
                        if (sSeqList != "") {
                            dtFilter.Rows[dtFilter.Rows.Count - 1]["detail_sno_temp"] = sSeqList;
                            sSeqList = string.Empty;

                            if (newRow["pname"].ToString() != "운임비" && newRow["pname"].ToString() != "도서산간 추가운임") {
                                dtFilter.Rows[dtFilter.Rows.Count - 1]["pname"] = sPname.Substring(0, sPname.Length - 1);
                            }

                            // Under AddonZalrenex the joined name is cut with GMod.TrimToMaxBytes
                            // to GDS_NM_MAX_LENGTH.
                            if (GVar.ConfigDB.AddonZalrenex) {
                                // 기본 상품명이 너무 길어서, 일단은 고유 처리한다.
                                dtFilter.Rows[dtFilter.Rows.Count - 1]["pname"] = GMod.TrimToMaxBytes(dtFilter.Rows[dtFilter.Rows.Count - 1]["pname"].ToString(), GDS_NM_MAX_LENGTH);
                            }

                            dtFilter.Rows[dtFilter.Rows.Count - 1]["goodscnt"] = iCnt + 1;

                            sPname = string.Empty;
                            iCnt = 0;
                        }

                        // 처음부터 끝까지 Field 복사
                        DataRow newR = dtFilter.NewRow();

                        // Only these columns are copied into the new row; all other columns of the
                        // work table stay DBNull.
                        newR["midx"] = newRow["midx"];
                        newR["seq"] = newRow["seq"];
                        newR["pname"] = newRow["pname"];
                        newR["invoiceno_det_moto"] = newRow["invoiceno_det_moto"];
                        newR["invoicenum"] = newRow["invoicenum"];
                        newR["shipcharge"] = newRow["shipcharge"];
                        newR["consignee_name"] = newRow["consignee_name"];
                        newR["consignee_zipcode"] = newRow["consignee_zipcode"];
                        newR["consignee_addr_m"] = newRow["consignee_addr_m"];
                        newR["consignee_addr_d"] = newRow["consignee_addr_d"];
                        newR["consignee_telno"] = newRow["consignee_telno"];
                        newR["consignee_hpno"] = newRow["consignee_hpno"];
                        newR["transport_msg"] = newRow["transport_msg"];

                        // freight_term is copied only outside sale mode, so in sale mode
                        // _MainTable does not need that column.
                        if (!_bSaleYn) {
                            newR["freight_term"] = newRow["freight_term"];
                        }

                        newR["invoiceno_frt_dv_cd"] = newRow["invoiceno_frt_dv_cd"];
                        newR["invoiceno_box_type_cd"] = newRow["invoiceno_box_type_cd"];

                        // The new row's lists restart from this line. In this branch the name is
                        // added even for freight lines such as "운임비".
                        sSeqList = newRow["seq"].ToString();

                        sPname += newRow["pname"].ToString() + " " + newRow["qty"].ToString() + ",";

                        // ship_base_type is copied only when both AddonZalletra563Yn and sale mode
                        // are set.
                        if (GVar.ConfigDB.AddonZalletra563Yn) {
                            if (_bSaleYn) {
                                newR["ship_base_type"] = newRow["ship_base_type"];        //운임구분
                            }
                        }

                        newR["shipper"] = newRow["shipper"];
                        newR["ship_addr"] = newRow["ship_addr"];
                        newR["ship_phone"] = newRow["ship_phone"];

                        dtFilter.Rows.Add(newR);

                        // Remembering this invoicenum lets the following lines with the same key
                        // and the same invoicenum join this row.
                        sNewInvoice = sTrans_Msg;

                    }

                    // The key is saved whether or not a row was opened, so the next line is always
                    // compared against this one.
                    sOldOrderNo = sNewOrderNo;
                    sOldInvoice = sInvoiceno_det_moto2;

                    sMidx = sConsignee_address;
                    sInvoiceno_det_moto = sShip_addr;
                    sOldConsignee_name = sConsignee_name;
                } else {
                    // Same key as the previous line. An invoicenum that differs from the open
                    // row's starts another output row for the same shipment; an equal one adds
                    // this line to the open row.
                    sTrans_Msg = newRow["invoicenum"].ToString();
                    if (sTrans_Msg != sNewInvoice) {
                        // 상품 리스트를 적는다.
                        if (sSeqList != "") {
                            dtFilter.Rows[dtFilter.Rows.Count - 1]["detail_sno_temp"] = sSeqList;
                            sSeqList = string.Empty;

                            if (newRow["pname"].ToString() != "운임비" && newRow["pname"].ToString() != "도서산간 추가운임") {
                                dtFilter.Rows[dtFilter.Rows.Count - 1]["pname"] = sPname.Substring(0, sPname.Length - 1);
                            }

                            if (GVar.ConfigDB.AddonZalrenex) {
                                // 기본 상품명이 너무 길어서, 일단은 고유 처리한다.
                                dtFilter.Rows[dtFilter.Rows.Count - 1]["pname"] = GMod.TrimToMaxBytes(dtFilter.Rows[dtFilter.Rows.Count - 1]["pname"].ToString(), GDS_NM_MAX_LENGTH);
                            }

                            dtFilter.Rows[dtFilter.Rows.Count - 1]["goodscnt"] = iCnt + 1;

                            sPname = string.Empty;
                            iCnt = 0;
                        }


                        // Unlike the other branch, this copy leaves out shipper, ship_addr and
                        // ship_phone. Under AddonZalrenex, a row opened here therefore takes the
                        // head-office sender.
                        DataRow newR = dtFilter.NewRow();
                        newR["midx"] = newRow["midx"];
                        newR["seq"] = newRow["seq"];
                        newR["pname"] = newRow["pname"];
                        newR["invoiceno_det_moto"] = newRow["invoiceno_det_moto"];
                        newR["invoicenum"] = newRow["invoicenum"];
                        newR["shipcharge"] = newRow["shipcharge"];
                        newR["consignee_name"] = newRow["consignee_name"];

                        newR["consignee_zipcode"] = newRow["consignee_zipcode"];
                        newR["consignee_addr_m"] = newRow["consignee_addr_m"];
                        newR["consignee_addr_d"] = newRow["consignee_addr_d"];

                        newR["consignee_telno"] = newRow["consignee_telno"];
                        newR["consignee_hpno"] = newRow["consignee_hpno"];
                        newR["transport_msg"] = newRow["transport_msg"];

                        if (!_bSaleYn) {
                            newR["freight_term"] = newRow["freight_term"];
                        }

                        newR["invoiceno_frt_dv_cd"] = newRow["invoiceno_frt_dv_cd"];
                        newR["invoiceno_box_type_cd"] = newRow["invoiceno_box_type_cd"];

                        if (GVar.ConfigDB.AddonZalletra563Yn) {
                            if (_bSaleYn) {
                                newR["ship_base_type"] = newRow["ship_base_type"];        //운임구분
                            }
                        }

                        // sSeqList is empty after the close above, so this line's seq starts the
                        // new list. Freight lines are kept out of the name list in this branch.
                        if (sSeqList == "") {
                            sSeqList = newRow["seq"].ToString();
                        } else {
                            sSeqList = sSeqList + ";" + newRow["seq"].ToString();
                        }

                        if (newRow["pname"].ToString() != "운임비" && newRow["pname"].ToString() != "도서산간 추가운임") {
                            sPname += newRow["pname"].ToString()+ " " + newRow["qty"].ToString() + ",";
                        }

                        dtFilter.Rows.Add(newR);

                        sNewInvoice = sTrans_Msg;
                    } else {
                        // Same key and same invoicenum: the line only adds its seq and, unless it
                        // is a freight line, its "name qty," entry to the open row. Example: seq 1
                        // "cup" qty 2 followed by seq 2 "plate" qty 1 gives "1;2" and "cup 2,plate
                        // 1,".
                        if (sSeqList == "") {
                            sSeqList = newRow["seq"].ToString();
                        } else {
                            sSeqList = sSeqList + ";" + newRow["seq"].ToString();
                        }

                        if (newRow["pname"].ToString() != "운임비" && newRow["pname"].ToString() != "도서산간 추가운임") {
                            sPname += newRow["pname"].ToString() + " " + newRow["qty"].ToString() + ",";
                        }
                    }
                }
            }

            if (dtFilter == null)
                return false;

            // No output row means the method returns false with _outTable still null.
            if (dtFilter.Rows.Count == 0)
                return false;

            // The last open row is never closed inside the loop, so it is finished here in the
            // same way. Continuing the example, detail_sno_temp becomes "1;2" and pname becomes
            // "cup 2,plate 1".
            if (sSeqList != "") {
                dtFilter.Rows[dtFilter.Rows.Count - 1]["detail_sno_temp"] = sSeqList;
                sSeqList = string.Empty;

                // sPname is empty when every row of the last group was a freight line and the
                // group was not opened in the new-order branch; the row's pname is then kept.
                if (sPname.Length > 0) {
                    dtFilter.Rows[dtFilter.Rows.Count - 1]["pname"] = sPname.Substring(0, sPname.Length - 1);
                }

                if (GVar.ConfigDB.AddonZalrenex) {
                    // 기본 상품명이 너무 길어서, 일단은 고유 처리한다.
                    dtFilter.Rows[dtFilter.Rows.Count - 1]["pname"] = GMod.TrimToMaxBytes(dtFilter.Rows[dtFilter.Rows.Count - 1]["pname"].ToString(), GDS_NM_MAX_LENGTH);
                }

                dtFilter.Rows[dtFilter.Rows.Count - 1]["goodscnt"] = iCnt + 1;

                sPname = string.Empty;
                iCnt = 0;
            }

            // Each work row now becomes one request row, in the layout TransRegBook reads.
            DataTable InsertData = GetGodo5DaehanDeliveryEmptyTable().Copy();

            for (i = 0; i < dtFilter.Rows.Count; i++) {
                DataRow newRow = dtFilter.Rows[i];
                DataRow newData = InsertData.NewRow();
                newData["orderNo"] = newRow["midx"].ToString();
                // detail_sno is the first seq of the group; all of the group's seqs travel in
                // detail_sno_temp.
                newData["detail_sno"] = newRow["seq"].ToString();

                // TransRegBook sends the shared token itself rather than this column, so this copy
                // only records the token value at build time.
                newData["TOKEN_NUM"] = ModCjDelivery.m_s1DayToken;                  // 필수 1Day API 발급 고유번호
                newData["CUST_ID"] = _dtDaehanKeyRow["custid"].ToString();              // 필수 고객사코드
                // The receipt date is today's date as eight digits in yyyyMMdd form.
                newData["RCPT_YMD"] = DateTime.Today.ToString("yyyyMMdd");       // 필수 접수일자(yyyymmdd) YYYYMMDD
                
                if (_bCancelYn) {
                    newData["CUST_USE_NO"] = dtOrderHistory.Rows[0]["custuseno"].ToString();
                } else {
                    // A new booking gets midx, then ";", then a 36-character GUID, cut to 50
                    // characters. A 5-character midx gives 42 characters; a midx longer than 13
                    // characters loses the end of the GUID.
                    sCancelNo = newRow["midx"].ToString() + ";" + Guid.NewGuid().ToString();
                    if (sCancelNo.Length > 50) {
                        sCancelNo = sCancelNo.Substring(0, 50);
                    }
                    newData["CUST_USE_NO"] = sCancelNo;
                }

                newData["RCPT_DV"] = "01";                                          // 필수 접수구분 02: 주간예약, 01: 정상, 04: idc (값이 없거나 유효하지 않으면 '01'로 셋팅) + 01
                newData["WORK_DV_CD"] = "01";                                       // 필수 작업구분 (20160612 확인)

                // REQ_DV_CD follows _bCancelYn. TransRegBook needs the same flag so that it picks
                // the matching endpoint.
                if (_bCancelYn) {
                    newData["REQ_DV_CD"] = "02";                                    // 필수 요청구분 01 :신규, 02: 취소 
                } else {
                    newData["REQ_DV_CD"] = "01";                                    // 필수 요청구분 01 :신규, 02: 취소
                }

                // The bundle key joins today's date, the customer id, CUST_USE_NO and
                // GMod.Get_Mpck_Key_Uuid() with underscores. Each row has MPCK_SEQ 1, so every
                // shipment is sent as its own one-item bundle.
                newData["MPCK_KEY"] = $"{ DateTime.Today.ToString("yyyyMMdd")}_{ _dtDaehanKeyRow["custid"].ToString()}_{ newData["CUST_USE_NO"] ?? ""}_{ GMod.Get_Mpck_Key_Uuid()}";
                newData["MPCK_SEQ"] = 1;                                            // 필수 합포장 일련번호
                newData["CAL_DV_CD"] = "01";                                        // 필수 구분코드 01:일반, 02:데이타상품, 03:해외특송

                // Box type codes "1" to "5" map to "01" to "05". Any other value, including an
                // empty one, falls back to "01". The FRT amounts set in these branches are
                // replaced two lines below.
                if (newRow["invoiceno_box_type_cd"].ToString() == "1") {
                    // e  소       - 01 (과거데이타, 계약 조정 사용x)
                    // f  중, 극소 - 02
                    // g  대       - 03
                    // s  특대      - 04
                    // t free     - 05

                    newData["BOX_TYPE_CD"] = "01";

                    newData["FRT"] = 2200;
                } else if (newRow["invoiceno_box_type_cd"].ToString() == "2") {
                    newData["BOX_TYPE_CD"] = "02";

                    newData["FRT"] = 2700;
                } else if (newRow["invoiceno_box_type_cd"].ToString() == "3") {
                    newData["BOX_TYPE_CD"] = "03";
                    newData["FRT"] = 3250;
                } else if (newRow["invoiceno_box_type_cd"].ToString() == "4") {
                    newData["BOX_TYPE_CD"] = "04";
                    newData["FRT"] = 4700;
                } else if (newRow["invoiceno_box_type_cd"].ToString() == "5") {
                    newData["BOX_TYPE_CD"] = "05";
                    newData["FRT"] = 0;
                } else {
                    newData["BOX_TYPE_CD"] = "01";
                    newData["FRT"] = 2200;
                }

                // The freight sent is the row's shipcharge converted by GMod.ConvertToDouble,
                // whatever box type was chosen above.
                newData["FRT"] = GMod.ConvertToDouble(newRow["shipcharge"].ToString());                 // 필수 운임, 전체 정수 - 18자리 이하, 소수 - 6자리

                // Freight division "1", "2" and "3" map to "01", "02" and "03"; any other value
                // also becomes "03".
                if (newRow["invoiceno_frt_dv_cd"].ToString() == "1") {
                    newData["FRT_DV_CD"] = "01";
                } else if (newRow["invoiceno_frt_dv_cd"].ToString() == "2") {
                    newData["FRT_DV_CD"] = "02";
                } else if (newRow["invoiceno_frt_dv_cd"].ToString() == "3") {
                    newData["FRT_DV_CD"] = "03";
                } else {
                    newData["FRT_DV_CD"] = "03";
                }

                newData["CNTR_ITEM_CD"] = "01";                                     // 필수 컨텐츠 품목 코드 (기본 01)

                newData["BOX_QTY"] = 1;                                             // 필수 배송 물품 개수    (몇 box? 자유롭게 설정 - 19행과 관련)

                newData["state"] = 0;

                // The customer management code repeats CUST_ID.
                newData["CUST_MGMT_DLCM_CD"] = newData["CUST_ID"];

                // With AddonZalrenex set and a shipper on the row, the sender comes from the row's
                // shipper, phone and address; otherwise the sender is the head-office record in
                // the first row of _dtOrderTable.
                if (GVar.ConfigDB.AddonZalrenex) {
                    // A blank shipper falls back to the head-office sender, filling the same
                    // fields as the non-addon branch below.
                    if (string.IsNullOrEmpty(newRow["shipper"].ToString())) {
                        // 본사업장 정보
                        // 보내는분 정보
                        newData["SENDR_NM"] = _dtOrderTable.Rows[0]["comp_name"].ToString();

                        // The office phone is telno1, or hpno when telno1 is empty, split on "-".
                        // When the split does not give three parts, TelnoCheck regroups it; for
                        // example, a ten-digit value starting "02" with no hyphens becomes parts
                        // of 2, 4 and 4 digits.
                        telListRe = new string[3];
                        if (_dtOrderTable.Rows[0]["telno1"].ToString() != "") {
                            telListRe = _dtOrderTable.Rows[0]["telno1"].ToString().Split('-');
                        } else {
                            telListRe = _dtOrderTable.Rows[0]["hpno"].ToString().Split('-');
                        }

                        if (telListRe.Length != 3) {
                            telListRe = TelnoCheck(telListRe);
                        }

                        // String.Split always returns at least one element, so this test passes
                        // and any missing parts are written as empty strings. A single unsplit
                        // part goes to SENDR_TEL_NO1.
                        if (telListRe.Length != 0) {
                            newData["SENDR_TEL_NO1"] = telListRe[0];
                            newData["SENDR_TEL_NO2"] = (telListRe.Length <= 1) ? "" : telListRe[1];
                            newData["SENDR_TEL_NO3"] = (telListRe.Length <= 2) ? "" : telListRe[2];
                        }

                        // The cell number uses hpno only. When hpno is empty, the fresh
                        // three-element array is kept as it is, and TelnoCheck is skipped because
                        // its length is already three.
                        telListRe = new string[3];
                        if (_dtOrderTable.Rows[0]["hpno"].ToString() != "") {
                            telListRe = _dtOrderTable.Rows[0]["hpno"].ToString().Split('-');
                        }

                        if (telListRe.Length != 3) {
                            telListRe = TelnoCheck(telListRe);
                        }

                        if (telListRe.Length != 0) {
                            newData["SENDR_CELL_NO1"] = telListRe[0];
                            newData["SENDR_CELL_NO2"] = (telListRe.Length <= 1) ? "" : telListRe[1];
                            newData["SENDR_CELL_NO3"] = (telListRe.Length <= 2) ? "" : telListRe[2];
                        }

                        newData["SENDR_SAFE_NO1"] = ""; //필수 안심번호(0706-1234-5678)
                        newData["SENDR_SAFE_NO2"] = ""; //필수 안심번호
                        newData["SENDR_SAFE_NO3"] = ""; //필수 안심번호

                        // SENDR_ZIP_NO is set only when the office has a zip code. Otherwise it
                        // stays DBNull, and TransRegBook sends it as an empty string.
                        if (_dtOrderTable.Rows[0]["zipcode"].ToString() != "") {
                            newData["SENDR_ZIP_NO"] = _dtOrderTable.Rows[0]["zipcode"].ToString();
                        }

                        newData["SENDR_ADDR"] = _dtOrderTable.Rows[0]["addr_m"].ToString(); //필수 보내는분 주소
                        newData["SENDR_DETAIL_ADDR"] = _dtOrderTable.Rows[0]["addr_d"].ToString(); //필수 보내는분 상세 주소
                    } else {
                        // With a shipper on the row, its ship_phone fills both the phone fields
                        // and the cell fields.
                        newData["SENDR_NM"] = newRow["shipper"].ToString();

                        telListRe = new string[3];
                        telListRe = newRow["ship_phone"].ToString().Split('-');

                        if (telListRe.Length != 3) {
                            telListRe = TelnoCheck(telListRe);
                        }

                        if (telListRe.Length != 0) {
                            newData["SENDR_TEL_NO1"] = telListRe[0];
                            newData["SENDR_TEL_NO2"] = (telListRe.Length <= 1) ? "" : telListRe[1];
                            newData["SENDR_TEL_NO3"] = (telListRe.Length <= 2) ? "" : telListRe[2];
                        }

                        if (telListRe.Length != 0) {
                            newData["SENDR_CELL_NO1"] = telListRe[0];
                            newData["SENDR_CELL_NO2"] = (telListRe.Length <= 1) ? "" : telListRe[1];
                            newData["SENDR_CELL_NO3"] = (telListRe.Length <= 2) ? "" : telListRe[2];
                        }

                        newData["SENDR_SAFE_NO1"] = ""; //필수 안심번호(0706-1234-5678)
                        newData["SENDR_SAFE_NO2"] = ""; //필수 안심번호
                        newData["SENDR_SAFE_NO3"] = ""; //필수 안심번호

                        // The lookup uses ship_addr as stored; only afterwards is ship_addr
                        // rewritten with ChangeAddress. The region names are then searched for in
                        // the rewritten text.
                        JArray jResultAddr = GetByAddress(newRow["ship_addr"].ToString());

                        string re_addr = string.Empty;
                        string re_addr_d = string.Empty;
                        newRow["ship_addr"] = ChangeAddress(newRow["ship_addr"].ToString());

                        if (jResultAddr != null) {
                            string rev_addr = newRow["ship_addr"].ToString();
                            // GetByAddress returns either null or a non-empty array, so index 0
                            // exists here.
                            JToken road_temp = jResultAddr[0]["road_address"];

                            JToken addr_temp = jResultAddr[0]["address"];


                            // An address part counts only if it is present, not JSON null, and not
                            // an empty object.
                            bool road_check = road_temp != null && road_temp.Type != JTokenType.Null && road_temp.ToString() != "{}";

                            bool addr_check = addr_temp != null && addr_temp.Type != JTokenType.Null && addr_temp.ToString() != "{}";

                            // When the road name appears in the address, SENDR_ADDR becomes the
                            // two region names and SENDR_DETAIL_ADDR becomes everything after the
                            // second region name. For example, regions "R1" and "R2" with address
                            // "R1 R2 Road 5" give "R1 R2" and "Road 5".
                            if (road_check && rev_addr.Contains(jResultAddr[0]["road_address"]["road_name"].ToString())) {
                                re_addr = jResultAddr[0]["road_address"]["region_1depth_name"].ToString() + " " + jResultAddr[0]["road_address"]["region_2depth_name"].ToString();

                                string rcv_temp = jResultAddr[0]["road_address"]["region_2depth_name"].ToString();

                                re_addr_d = rev_addr.Substring(rev_addr.IndexOf(rcv_temp) + rcv_temp.Length).Trim();

                            } else if (addr_check) {
                                // Otherwise the lot-based address part supplies the two region
                                // names, and the detail is cut out the same way.
                                re_addr = jResultAddr[0]["address"]["region_1depth_name"].ToString() + " " + jResultAddr[0]["address"]["region_2depth_name"].ToString();

                                string rcv_temp = jResultAddr[0]["address"]["region_2depth_name"].ToString();

                                re_addr_d = rev_addr.Substring(rev_addr.IndexOf(rcv_temp) + rcv_temp.Length).Trim();
                            } else {
                                // With neither part usable, the rewritten ship address is sent
                                // whole and the detail stays empty.
                                re_addr = newRow["ship_addr"].ToString();
                                re_addr_d = "";
                            }

                            // The zip code comes from the road address part only. Without one,
                            // SENDR_ZIP_NO stays DBNull even when the lot-based branch has set the
                            // address.
                            if(road_check) {
                                newData["SENDR_ZIP_NO"] = jResultAddr[0]["road_address"]["zone_no"].ToString();
                            }

                        } else {
                            re_addr = newRow["ship_addr"].ToString();
                            re_addr_d = "";
                        }
                        // When the lookup returns null, the ship address is sent as it is with no
                        // detail part.
                        newData["SENDR_ADDR"] = re_addr; //필수 보내는분 주소
                        newData["SENDR_DETAIL_ADDR"] = re_addr_d; //필수 보내는분 상세 주소

                    }
                } else {
                    // 본사업장 정보
                    // 보내는분 정보
                    newData["SENDR_NM"] = _dtOrderTable.Rows[0]["comp_name"].ToString();

                    telListRe = new string[3];
                    if (_dtOrderTable.Rows[0]["telno1"].ToString() != "") {
                        telListRe = _dtOrderTable.Rows[0]["telno1"].ToString().Split('-');
                    } else {
                        telListRe = _dtOrderTable.Rows[0]["hpno"].ToString().Split('-');
                    }

                    if (telListRe.Length != 3) {
                        telListRe = TelnoCheck(telListRe);
                    }

                    if (telListRe.Length != 0) {
                        newData["SENDR_TEL_NO1"] = telListRe[0];
                        newData["SENDR_TEL_NO2"] = (telListRe.Length <= 1) ? "" : telListRe[1];
                        newData["SENDR_TEL_NO3"] = (telListRe.Length <= 2) ? "" : telListRe[2];
                    }

                    telListRe = new string[3];
                    if (_dtOrderTable.Rows[0]["hpno"].ToString() != "") {
                        telListRe = _dtOrderTable.Rows[0]["hpno"].ToString().Split('-');
                    }

                    if (telListRe.Length != 3) {
                        telListRe = TelnoCheck(telListRe);
                    }

                    if (telListRe.Length != 0) {
                        newData["SENDR_CELL_NO1"] = telListRe[0];
                        newData["SENDR_CELL_NO2"] = (telListRe.Length <= 1) ? "" : telListRe[1];
                        newData["SENDR_CELL_NO3"] = (telListRe.Length <= 2) ? "" : telListRe[2];
                    }

                    newData["SENDR_SAFE_NO1"] = ""; //필수 안심번호(0706-1234-5678)
                    newData["SENDR_SAFE_NO2"] = ""; //필수 안심번호
                    newData["SENDR_SAFE_NO3"] = ""; //필수 안심번호

                    if (_dtOrderTable.Rows[0]["zipcode"].ToString() != "") {
                        newData["SENDR_ZIP_NO"] = _dtOrderTable.Rows[0]["zipcode"].ToString();
                    }

                    newData["SENDR_ADDR"] = _dtOrderTable.Rows[0]["addr_m"].ToString(); //필수 보내는분 주소
                    newData["SENDR_DETAIL_ADDR"] = _dtOrderTable.Rows[0]["addr_d"].ToString(); //필수 보내는분 상세 주소
                }

                // 받는분 정보
                newData["RCVR_NM"] = newRow["consignee_name"].ToString();

                telListRe = new string[3];
                // The phone source is consignee_telno, or consignee_hpno when it is empty.
                // TelnoCheck regroups it when the split does not give three parts.
                if (newRow["consignee_telno"].ToString() != "") {
                    telListRe = newRow["consignee_telno"].ToString().Split('-');
                } else {
                    telListRe = newRow["consignee_hpno"].ToString().Split('-');
                }

                if (telListRe.Length != 3) {
                    telListRe = TelnoCheck(telListRe);
                }

                // Unlike the sender, the receiver accepts only exactly three parts; anything else
                // is written as three empty strings.
                if (telListRe.Length == 3) {
                    newData["RCVR_TEL_NO1"] = telListRe[0];
                    newData["RCVR_TEL_NO2"] = telListRe[1];
                    newData["RCVR_TEL_NO3"] = telListRe[2];
                } else {
                    newData["RCVR_TEL_NO1"] = "";
                    newData["RCVR_TEL_NO2"] = "";
                    newData["RCVR_TEL_NO3"] = "";
                }

                // The cell number uses consignee_hpno only, regrouped in the same way.
                telListRe = new string[3];
                if (newRow["consignee_hpno"].ToString() != "") {
                    telListRe = newRow["consignee_hpno"].ToString().Split('-');
                }

                if (telListRe.Length != 3) {
                    telListRe = TelnoCheck(telListRe);
                }

                if (telListRe.Length == 3) {
                    newData["RCVR_CELL_NO1"] = telListRe[0];
                    newData["RCVR_CELL_NO2"] = telListRe[1];
                    newData["RCVR_CELL_NO3"] = telListRe[2];
                } else {
                    newData["RCVR_CELL_NO1"] = "";
                    newData["RCVR_CELL_NO2"] = "";
                    newData["RCVR_CELL_NO3"] = "";
                }

                // If any phone part is empty, all three are replaced by the cell parts. A
                // consignee with only a mobile number therefore gets it in both fields.
                if (newData["RCVR_TEL_NO1"].ToString() == "" || newData["RCVR_TEL_NO2"].ToString() == "" || newData["RCVR_TEL_NO3"].ToString() == "") {
                    newData["RCVR_TEL_NO1"] = newData["RCVR_CELL_NO1"];
                    newData["RCVR_TEL_NO2"] = newData["RCVR_CELL_NO2"];
                    newData["RCVR_TEL_NO3"] = newData["RCVR_CELL_NO3"];
                }

                newData["RCVR_SAFE_NO1"] = "";          //필수 안심번호(0706-1234-5678)
                newData["RCVR_SAFE_NO2"] = "";          //필수 안심번호
                newData["RCVR_SAFE_NO3"] = "";          //필수 안심번호


                // Under AddonZalrenex the consignee address is checked with GetByAddress on the
                // main and detail address together. consignee_addr_m is then rewritten with
                // ChangeAddress in the work row.
                if (GVar.ConfigDB.AddonZalrenex) {
                    JArray jResult = GetByAddress(newRow["consignee_addr_m"].ToString() + " " + newRow["consignee_addr_d"].ToString());

                    string re_addr = string.Empty;
                    string re_addr_d = string.Empty;
                    newRow["consignee_addr_m"] = ChangeAddress(newRow["consignee_addr_m"].ToString());
                    // The lookup result is used only when its lot-based address part is present
                    // and not null, and this applies even to the road branch below.
                    if (jResult != null && jResult.Count > 0 && jResult[0]["address"] != null && jResult[0]["address"].Type != JTokenType.Null) {

                        string rev_addr = newRow["consignee_addr_m"].ToString() + " " + newRow["consignee_addr_d"].ToString();
                        // When the road address is present and its road name appears in the
                        // rewritten full address, the road regions and zone_no are used. Otherwise
                        // the lot-based regions are used together with the row's own zip code.
                        if (jResult[0]["road_address"] != null && jResult[0]["road_address"].Type != JTokenType.Null && jResult[0]["road_address"].ToString() != "{}"
                            && rev_addr.Contains(jResult[0]["road_address"]["road_name"].ToString())) {
                            re_addr = jResult[0]["road_address"]["region_1depth_name"].ToString() + " " + jResult[0]["road_address"]["region_2depth_name"].ToString();

                            string rcv_temp = jResult[0]["road_address"]["region_2depth_name"].ToString();

                            // As for the sender, the detail is whatever follows the second region
                            // name, trimmed.
                            re_addr_d = rev_addr.Substring(rev_addr.IndexOf(rcv_temp) + rcv_temp.Length).Trim();

                            newData["RCVR_ZIP_NO"] = jResult[0]["road_address"]["zone_no"].ToString();
                        } else {
                            re_addr = jResult[0]["address"]["region_1depth_name"].ToString() + " " + jResult[0]["address"]["region_2depth_name"].ToString();

                            string rcv_temp = jResult[0]["address"]["region_2depth_name"].ToString();

                            re_addr_d = rev_addr.Substring(rev_addr.IndexOf(rcv_temp) + rcv_temp.Length).Trim();

                            newData["RCVR_ZIP_NO"] = newRow["consignee_zipcode"].ToString();
                        }
                    } else {
                        // Without a usable lookup result, the rewritten main address and the
                        // untouched detail address are sent as they are.
                        re_addr = newRow["consignee_addr_m"].ToString();
                        re_addr_d = newRow["consignee_addr_d"].ToString();

                        newData["RCVR_ZIP_NO"] = newRow["consignee_zipcode"].ToString();
                    }

                    newData["RCVR_ADDR"] = re_addr;       //[KEY] 필수 받는분 주소
                    newData["RCVR_DETAIL_ADDR"] = re_addr_d; //[KEY] 필수 받는분 상세 주소
                } else {
                    // Outside the addon the consignee address is sent as stored, and the zip code
                    // only when it is not empty.
                    newData["RCVR_ADDR"] = newRow["consignee_addr_m"].ToString();       //[KEY] 필수 받는분 주소
                    newData["RCVR_DETAIL_ADDR"] = newRow["consignee_addr_d"].ToString(); //[KEY] 필수 받는분 상세 주소
                    if (newRow["consignee_zipcode"].ToString() != "") {
                        newData["RCVR_ZIP_NO"] = newRow["consignee_zipcode"].ToString();
                    }
                }

                // 대한통운 택배 지역번호를 가지고 온다.
                DataTable dtReqAddrRfn = ModDaehanDelivery.GetReqAddrRfn(_dtDaehanKeyRow["custid"].ToString(), newRow["consignee_addr_m"].ToString() + " " + newRow["consignee_addr_d"].ToString());

                // The classification lookup runs once per output row with the consignee's main and
                // detail address; under AddonZalrenex these already carry ChangeAddress's rewrite.
                // A hit sets reqaddryn to 1 and copies the eight codes into the p_ columns drawn
                // on the label. A miss sets reqaddryn to 0 and leaves those columns DBNull.
                if (dtReqAddrRfn != null) {
                    if (dtReqAddrRfn.Rows.Count > 0) {
                        newData["reqaddryn"] = 1;
                        newData["p_clsfcd"] = dtReqAddrRfn.Rows[0]["CLSFCD"].ToString();
                        newData["p_subclsfcd"] = dtReqAddrRfn.Rows[0]["SUBCLSFCD"].ToString();
                        newData["p_clsfaddr"] = dtReqAddrRfn.Rows[0]["CLSFADDR"].ToString();
                        // CLLDLVBRANNM is stored in p_clldlcbranshortnm, the column the label
                        // draws as the branch text.
                        newData["p_clldlcbranshortnm"] = dtReqAddrRfn.Rows[0]["CLLDLVBRANNM"].ToString();
                        newData["p_clldlvempnm"] = dtReqAddrRfn.Rows[0]["CLLDLVEMPNM"].ToString();
                        newData["p_clldlvempnicknm"] = dtReqAddrRfn.Rows[0]["CLLDLVEMPNICKNM"].ToString();
                        newData["p_rspsdiv"] = dtReqAddrRfn.Rows[0]["RSPSDIV"].ToString();
                        newData["p_p2pcd"] = dtReqAddrRfn.Rows[0]["P2PCD"].ToString();
                    } else {
                        newData["reqaddryn"] = 0;
                    }
                } else {
                    newData["reqaddryn"] = 0;
                }


                // 주문자 정보

                newData["ORDRR_NM"] = newData["SENDR_NM"];                     //[SET] 필수 주문자명 (보내는 사람과 동일)
                newData["ORDRR_TEL_NO1"] = newData["SENDR_TEL_NO1"];            //[SET] 필수 주문자 전화번호 (보내는 사람과 동일)
                newData["ORDRR_TEL_NO2"] = newData["SENDR_TEL_NO2"];            //[SET] 필수 주문자 전화번호 (보내는 사람과 동일)
                newData["ORDRR_TEL_NO3"] = newData["SENDR_TEL_NO3"];            //[SET] 필수 주문자 전화번호 (보내는 사람과 동일)
                newData["ORDRR_CELL_NO1"] = newData["SENDR_CELL_NO1"];          //[SET] 필수 주문자 휴대폰번호 (보내는 사람과 동일)
                newData["ORDRR_CELL_NO2"] = newData["SENDR_CELL_NO2"];          //[SET] 필수 주문자 휴대폰번호 (보내는 사람과 동일)
                newData["ORDRR_CELL_NO3"] = newData["SENDR_CELL_NO3"];          //[SET] 필수 주문자 휴대폰번호 (보내는 사람과 동일)
                newData["ORDRR_SAFE_NO1"] = newData["SENDR_SAFE_NO1"];          //[SET] 필수 주문자 안심번호 (보내는 사람과 동일)
                newData["ORDRR_SAFE_NO2"] = newData["SENDR_SAFE_NO2"];          //[SET] 필수 주문자 안심번호 (보내는 사람과 동일)
                newData["ORDRR_SAFE_NO3"] = newData["SENDR_SAFE_NO3"];          //[SET] 필수 주문자 안심번호 (보내는 사람과 동일)
                newData["ORDRR_ZIP_NO"] = newData["SENDR_ZIP_NO"];              //[SET] 필수 주문자 우편번호 (보내는 사람과 동일)
                newData["ORDRR_ADDR"] = newData["SENDR_ADDR"];                  //[SET] 필수 주문자 주소 (보내는 사람과 동일
                newData["ORDRR_DETAIL_ADDR"] = newData["SENDR_DETAIL_ADDR"];    //[SET] 필수 주문자 상세 주소 (보내는 사람과 동일)

                //extra sets
                newData["INVC_NO"] = newRow["invoiceno_det_moto"].ToString();                 //[SET] invoice_no_detail
                // No original invoice or order number is sent, for new bookings and cancels alike.
                newData["ORI_INVC_NO"] = "";                                        //[SET] 원 송장번호
                newData["ORI_ORD_NO"] = "";                                         //[SET] 원 주문번호
                newData["COLCT_EXPCT_YMD"] = "";                                    //[SET] 상품수거예정일자(미입력 시 서버 익일 셋팅)
                newData["COLCT_EXPCT_HOUR"] = "";                                   //[SET] 수거예정시간
                newData["SHIP_EXPCT_YMD"] = "";                                     //[SET] 배송예정일자
                newData["SHIP_EXPCT_HOUR"] = "";                                    //[SET] 배송예정시간
                newData["PRT_ST"] = "02";                                          //[SET] 필수 출력여부 - 02
                newData["ARTICLE_AMT"] = 0;                                        //[SET] 물품가액

                // The delivery message is repeated in all three remark fields.
                newData["REMARK_1"] = newRow["transport_msg"].ToString();                       //[SET] 배송메시지
                newData["REMARK_2"] = newRow["transport_msg"].ToString();                       //[set] 배송메시지
                newData["REMARK_3"] = newRow["transport_msg"].ToString();                       //[SET] 배송메시지
                newData["COD_YN"] = "";
                newData["ETC_1"] = "";
                newData["ETC_2"] = "";
                newData["ETC_3"] = "";
                newData["ETC_4"] = "";
                newData["ETC_5"] = "";

                newData["GDS_CD"] = "";                                            // 상품코드
                // GDS_NM is the group's joined "name qty" list. An empty list is sent as "상품", and
                // under AddonZalrenex the name is trimmed again to GDS_NM_MAX_LENGTH.
                if (newRow["pname"].ToString() == "") {
                    newData["GDS_NM"] = "상품";                                     // 필수 상품명
                } else if (GVar.ConfigDB.AddonZalrenex) {
                    // 기본 상품명이 너무 길어서, 일단은 고유 처리한다.
                    newData["GDS_NM"] = GMod.TrimToMaxBytes(newRow["pname"].ToString(), GDS_NM_MAX_LENGTH);    
                } else {
                    newData["GDS_NM"] = newRow["pname"].ToString();
                }
                // GDS_QTY stays 1 however many lines the group holds; the real quantities are
                // written inside GDS_NM.
                newData["GDS_QTY"] = 1;                        // 필수 상품수량(0보다 큰수, 실제 상품명의 도수가 아님)
                newData["UNIT_CD"] = "";
                newData["UNIT_NM"] = "";                       // (길이 20 이하)
                newData["GDS_AMT"] = 0;

                // DLV_DV is fixed at "01", and RCPT_SERIAL goes out empty.
                newData["DLV_DV"] = "01";

                newData["RCPT_SERIAL"] = "";

                // The error and EAI fields start out empty, or "01" for EAI_PRGS_ST, and this
                // method fills in nothing more.
                newData["RCPT_ERR_YN"] = "";
                newData["RCPT_ERR_MSG"] = "";
                newData["EAI_PRGS_ST"] = "01";                  // EAI 연계진행상태코드
                newData["EAI_ERR_MSG"] = "";                    // EAI 전문오류메시지

                // Both the registering and the modifying id are the customer id, and both
                // timestamps are the build time.
                newData["REG_EMP_ID"] = _dtDaehanKeyRow["custid"].ToString();                     // 등록사원ID
                newData["REG_DTIME"] = DateTime.Now;            // 등록일시
                newData["MODI_EMP_ID"] = _dtDaehanKeyRow["custid"].ToString();                    // 수정사원ID
                newData["MODI_DTIME"] = DateTime.Now;           // 수정일시

                // The ";"-joined seq list of the group, e.g. "1;2".
                newData["detail_sno_temp"] = newRow["detail_sno_temp"];       //주문건수

                if (GVar.ConfigDB.AddonZalletra563Yn) {
                    if (_bSaleYn) {
                        newData["ship_base_type"] = newRow["ship_base_type"];        //운임구분
                    }
                }

                InsertData.Rows.Add(newData);

            }

            // The caller receives a copy, so the returned rows are separate from InsertData.
            _outTable = InsertData.Copy();

            return true;
        }

        /// <summary>
        /// 대한통운 Datatable 구조
        /// </summary>
        /// <returns></returns>
        public static DataTable GetGodo5DaehanDeliveryEmptyTable() {
            // Defines the request-row layout that Daehan_DeliveryTrans_Ord_Total fills and
            // TransRegBook reads field by field. FRT, BOX_QTY, ARTICLE_AMT, GDS_QTY and GDS_AMT
            // are doubles; MPCK_SEQ, state and reqaddryn are ints; the two timestamps are
            // DateTime; all other columns are strings.
            DataTable dtTable = new DataTable();
            // orderNo and detail_sno link a request row back to its order lines; TransRegBook does
            // not send them.
            dtTable.Columns.Add(new DataColumn("orderNo", typeof(string)));
            dtTable.Columns.Add(new DataColumn("detail_sno", typeof(string)));

            dtTable.Columns.Add(new DataColumn("TOKEN_NUM", typeof(string)));
            dtTable.Columns.Add(new DataColumn("CUST_ID", typeof(string)));
            dtTable.Columns.Add(new DataColumn("RCPT_YMD", typeof(string)));
            dtTable.Columns.Add(new DataColumn("CUST_USE_NO", typeof(string)));
            dtTable.Columns.Add(new DataColumn("RCPT_DV", typeof(string)));
            dtTable.Columns.Add(new DataColumn("WORK_DV_CD", typeof(string)));
            dtTable.Columns.Add(new DataColumn("REQ_DV_CD", typeof(string)));
            dtTable.Columns.Add(new DataColumn("MPCK_KEY", typeof(string)));
            dtTable.Columns.Add(new DataColumn("MPCK_SEQ", typeof(int)));
            dtTable.Columns.Add(new DataColumn("CAL_DV_CD", typeof(string)));
            dtTable.Columns.Add(new DataColumn("FRT_DV_CD", typeof(string)));
            dtTable.Columns.Add(new DataColumn("CNTR_ITEM_CD", typeof(string)));
            dtTable.Columns.Add(new DataColumn("BOX_TYPE_CD", typeof(string)));
            dtTable.Columns.Add(new DataColumn("BOX_QTY", typeof(double)));
            dtTable.Columns.Add(new DataColumn("FRT", typeof(double)));
            dtTable.Columns.Add(new DataColumn("CUST_MGMT_DLCM_CD", typeof(string)));

            dtTable.Columns.Add(new DataColumn("SENDR_NM", typeof(string)));
            dtTable.Columns.Add(new DataColumn("SENDR_TEL_NO1", typeof(string)));
            dtTable.Columns.Add(new DataColumn("SENDR_TEL_NO2", typeof(string)));
            dtTable.Columns.Add(new DataColumn("SENDR_TEL_NO3", typeof(string)));
            dtTable.Columns.Add(new DataColumn("SENDR_CELL_NO1", typeof(string)));
            dtTable.Columns.Add(new DataColumn("SENDR_CELL_NO2", typeof(string)));
            dtTable.Columns.Add(new DataColumn("SENDR_CELL_NO3", typeof(string)));
            dtTable.Columns.Add(new DataColumn("SENDR_SAFE_NO1", typeof(string)));
            dtTable.Columns.Add(new DataColumn("SENDR_SAFE_NO2", typeof(string)));
            dtTable.Columns.Add(new DataColumn("SENDR_SAFE_NO3", typeof(string)));
            dtTable.Columns.Add(new DataColumn("SENDR_ZIP_NO", typeof(string)));
            dtTable.Columns.Add(new DataColumn("SENDR_ADDR", typeof(string)));
            dtTable.Columns.Add(new DataColumn("SENDR_DETAIL_ADDR", typeof(string)));
            dtTable.Columns.Add(new DataColumn("RCVR_NM", typeof(string)));
            dtTable.Columns.Add(new DataColumn("RCVR_TEL_NO1", typeof(string)));
            dtTable.Columns.Add(new DataColumn("RCVR_TEL_NO2", typeof(string)));
            dtTable.Columns.Add(new DataColumn("RCVR_TEL_NO3", typeof(string)));
            dtTable.Columns.Add(new DataColumn("RCVR_CELL_NO1", typeof(string)));
            dtTable.Columns.Add(new DataColumn("RCVR_CELL_NO2", typeof(string)));
            dtTable.Columns.Add(new DataColumn("RCVR_CELL_NO3", typeof(string)));
            dtTable.Columns.Add(new DataColumn("RCVR_SAFE_NO1", typeof(string)));
            dtTable.Columns.Add(new DataColumn("RCVR_SAFE_NO2", typeof(string)));
            dtTable.Columns.Add(new DataColumn("RCVR_SAFE_NO3", typeof(string)));
            dtTable.Columns.Add(new DataColumn("RCVR_ZIP_NO", typeof(string)));
            dtTable.Columns.Add(new DataColumn("RCVR_ADDR", typeof(string)));
            dtTable.Columns.Add(new DataColumn("RCVR_DETAIL_ADDR", typeof(string)));
            dtTable.Columns.Add(new DataColumn("ORDRR_NM", typeof(string)));
            dtTable.Columns.Add(new DataColumn("ORDRR_TEL_NO1", typeof(string)));
            dtTable.Columns.Add(new DataColumn("ORDRR_TEL_NO2", typeof(string)));
            dtTable.Columns.Add(new DataColumn("ORDRR_TEL_NO3", typeof(string)));
            dtTable.Columns.Add(new DataColumn("ORDRR_CELL_NO1", typeof(string)));
            dtTable.Columns.Add(new DataColumn("ORDRR_CELL_NO2", typeof(string)));
            dtTable.Columns.Add(new DataColumn("ORDRR_CELL_NO3", typeof(string)));
            dtTable.Columns.Add(new DataColumn("ORDRR_SAFE_NO1", typeof(string)));
            dtTable.Columns.Add(new DataColumn("ORDRR_SAFE_NO2", typeof(string)));
            dtTable.Columns.Add(new DataColumn("ORDRR_SAFE_NO3", typeof(string)));
            dtTable.Columns.Add(new DataColumn("ORDRR_ZIP_NO", typeof(string)));
            dtTable.Columns.Add(new DataColumn("ORDRR_ADDR", typeof(string)));
            dtTable.Columns.Add(new DataColumn("ORDRR_DETAIL_ADDR", typeof(string)));
            dtTable.Columns.Add(new DataColumn("INVC_NO", typeof(string)));
            dtTable.Columns.Add(new DataColumn("ORI_INVC_NO", typeof(string)));
            dtTable.Columns.Add(new DataColumn("ORI_ORD_NO", typeof(string)));
            dtTable.Columns.Add(new DataColumn("COLCT_EXPCT_YMD", typeof(string)));
            dtTable.Columns.Add(new DataColumn("COLCT_EXPCT_HOUR", typeof(string)));
            dtTable.Columns.Add(new DataColumn("SHIP_EXPCT_YMD", typeof(string)));
            dtTable.Columns.Add(new DataColumn("SHIP_EXPCT_HOUR", typeof(string)));
            dtTable.Columns.Add(new DataColumn("PRT_ST", typeof(string)));
            dtTable.Columns.Add(new DataColumn("ARTICLE_AMT", typeof(double)));
            dtTable.Columns.Add(new DataColumn("REMARK_1", typeof(string)));
            dtTable.Columns.Add(new DataColumn("REMARK_2", typeof(string)));
            dtTable.Columns.Add(new DataColumn("REMARK_3", typeof(string)));
            dtTable.Columns.Add(new DataColumn("COD_YN", typeof(string)));
            dtTable.Columns.Add(new DataColumn("GDS_CD", typeof(string)));
            dtTable.Columns.Add(new DataColumn("GDS_NM", typeof(string)));
            dtTable.Columns.Add(new DataColumn("GDS_QTY", typeof(double)));
            dtTable.Columns.Add(new DataColumn("UNIT_CD", typeof(string)));
            dtTable.Columns.Add(new DataColumn("UNIT_NM", typeof(string)));
            dtTable.Columns.Add(new DataColumn("GDS_AMT", typeof(double)));
            dtTable.Columns.Add(new DataColumn("ETC_1", typeof(string)));
            dtTable.Columns.Add(new DataColumn("ETC_2", typeof(string)));
            dtTable.Columns.Add(new DataColumn("ETC_3", typeof(string)));
            dtTable.Columns.Add(new DataColumn("ETC_4", typeof(string)));
            dtTable.Columns.Add(new DataColumn("ETC_5", typeof(string)));
            dtTable.Columns.Add(new DataColumn("DLV_DV", typeof(string)));
            dtTable.Columns.Add(new DataColumn("RCPT_SERIAL", typeof(string)));
            dtTable.Columns.Add(new DataColumn("RCPT_ERR_YN", typeof(string)));
            dtTable.Columns.Add(new DataColumn("RCPT_ERR_MSG", typeof(string)));
            dtTable.Columns.Add(new DataColumn("EAI_PRGS_ST", typeof(string)));
            dtTable.Columns.Add(new DataColumn("EAI_ERR_MSG", typeof(string)));
            dtTable.Columns.Add(new DataColumn("REG_EMP_ID", typeof(string)));
            dtTable.Columns.Add(new DataColumn("REG_DTIME", typeof(DateTime)));
            dtTable.Columns.Add(new DataColumn("MODI_EMP_ID", typeof(string)));
            dtTable.Columns.Add(new DataColumn("MODI_DTIME", typeof(DateTime)));
            dtTable.Columns.Add(new DataColumn("detail_sno_temp", typeof(string)));
            // The p_ columns hold the classification result from GetReqAddrRfn and stay DBNull
            // when reqaddryn is 0.
            dtTable.Columns.Add(new DataColumn("p_clsfcd", typeof(string)));          // 택배 코드
            dtTable.Columns.Add(new DataColumn("p_subclsfcd", typeof(string)));          // 택배 코드 해당 숫자
            dtTable.Columns.Add(new DataColumn("p_clsfaddr", typeof(string)));        // 택배 배송 존
            dtTable.Columns.Add(new DataColumn("p_clldlcbranshortnm", typeof(string)));// 지점
            dtTable.Columns.Add(new DataColumn("p_clldlvempnm", typeof(string)));  // 택배기사 이름
            dtTable.Columns.Add(new DataColumn("p_clldlvempnicknm", typeof(string)));  // 별명?
            dtTable.Columns.Add(new DataColumn("p_rspsdiv", typeof(string)));  // 배송구분
            dtTable.Columns.Add(new DataColumn("p_p2pcd", typeof(string)));  // p2pcd
            dtTable.Columns.Add(new DataColumn("state", typeof(int)));
            dtTable.Columns.Add(new DataColumn("reqaddryn", typeof(int)));

            // ship_base_type exists only when AddonZalletra563Yn is set, and the builder writes it only
            // under the same flag.
            if (GVar.ConfigDB.AddonZalletra563Yn) {
                dtTable.Columns.Add(new DataColumn("ship_base_type", typeof(int)));
            }

            return dtTable;
        }

        /// <summary>
        /// 대한통운 송장 상태 여부
        /// </summary>
        /// <param name="_sInvoice"></param>
        /// <returns></returns>
        public static int GetInvoiceState(string _sInvoice) {
            // Returns the stored state for the invoice when exactly one row matches. It returns 0
            // when no row or several rows match, or when the query returns null.
            int result = 0;

            string SQL = string.Empty;
            DataTable nTable = null;

            // Single quotes are doubled before the value goes into the SQL text, and a null
            // invoice is treated as an empty string.
            SQL = "SELECT a.state FROM Daehan_invoice AS a WHERE a.invc_no = '" + (_sInvoice ?? "").Replace("'", "''") + "'";
            nTable = GVar.Db.GetDataTable(SQL, true, false);

            if(nTable != null && nTable.Rows.Count == 1) {
                // int.Parse throws on a state that is not an integer, including DBNull, whose
                // ToString is empty.
                result = int.Parse(nTable.Rows[0]["state"].ToString());
            }

            return result;
        }
        #endregion
        #region 대한통운 송장 디자인 View
        /// <summary>
        /// Lays out one preview page per row of _dtTable. The page count is set and the document
        /// initialized before the loop; then, for each row, the canvas is cleared, the row's page
        /// is selected, PrintDaehanInvoice draws the label, and DrawPage commits it.
        /// </summary>
        public static void DaehanInvoicePrint(PrintPreviewWindow _wnd, DataTable _dtTable, DataTable _dtProdTable) {
            var CurrentDirectory = string.Empty;
            CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory + @"BarcodeImages\";
            try {
                // The barcode image folder is created under the application directory; Create does
                // nothing when the folder already exists. A failure is only written to the
                // console.
                DirectoryInfo di = new DirectoryInfo(CurrentDirectory);
                di.Create();
            } catch (Exception DirectoryException) {
                Console.WriteLine(DirectoryException.Message);
            }
            int tpage = 0;
            
            tpage = _dtTable.Rows.Count;

            _wnd.m_PageCount = tpage;

            _wnd.InitializeDocument();

            int pg = 0;
            int i = 0;
            
            int r = 0;

            i = 0;

            for (r = 0; r < _dtTable.Rows.Count; r++) {
                DataRow nRow = _dtTable.Rows[r];
                
                // The canvas is cleared for each row so that one label does not draw over the
                // previous page.
                _wnd.pageCanvas.Children.Clear();
                _wnd.Document.CurrentPageIndex = pg;

                var page = _wnd.Document.CurrentPage;
                
                // i stays 0, so every call passes 1 as the label counter. That is the only value
                // for which PrintDaehanInvoice draws anything.
                PrintDaehanInvoice(_wnd, nRow, _dtProdTable, i + 1, 1);

                _wnd.DrawPage();

                pg += 1;
            }
        }

        /// <summary>
        /// 대한통운 송장 디자인 View
        /// </summary>
        /// <param name="_wnd"></param>
        /// <param name="_nRow"></param>
        /// <param name="_dtProdTable"></param>
        /// <param name="_iCnt"></param>
        /// <param name="_dTotalCnt"></param>
        private static void PrintDaehanInvoice(PrintPreviewWindow _wnd, DataRow _nRow, DataTable _dtProdTable, int _iCnt, double _dTotalCnt) {
            // Draws one label for _nRow at positions offset by the configured invoice margins. The
            // whole drawing body runs only when _iCnt is 1.
            string tempstr = string.Empty;
            string v_strBnCode_1 = string.Empty;
            string v_strBnCode_2 = string.Empty;
            string sSubNoImage = string.Empty;
            string sInvoiceImage3 = string.Empty;
            var CurrentDirectory = string.Empty;

            Double m_dCanvasTop = 0;
            Double m_dCanvasLeft = 0;

            string FontFamily = "HY견고딕";

            Color Loginwdbackground1 = Colors.Black;

            // 최상위 여백
            m_dCanvasLeft += GMod.ConvertToDouble(J3Main.Properties.Settings.Default.Printer_Invoice_LeftMargin);
            // Both margins come from user settings and shift every element of the label together.
            m_dCanvasTop += GMod.ConvertToDouble(J3Main.Properties.Settings.Default.Printer_Invoice_UpMargin);

            string tempName = string.Empty;
            if (_iCnt == 1) {
                DataTable nTable = null;
                // A one-row table holding the invoice number as both name and barcode value is
                // built through the database. BarCodePrint_Receipt with mode 2 exports it as
                // "<invoice>_2.png", and exporting the same table again gives "<invoice>_3.png".
                nTable = GVar.Db.GetDataTable("SELECT 1 as num, '" + _nRow["invc_no"].ToString().Replace("'", "''") + "' as name_1, '" + _nRow["invc_no"].ToString().Replace("'", "''") + "' as pce_bcode_1 FROM dual", true, false);

                BarCodePrint_Receipt gBarCodePrint_Receipt = new BarCodePrint_Receipt(nTable, 2);

                CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory + @"BarcodeImages\";
                CurrentDirectory = CurrentDirectory + _nRow["invc_no"].ToString() + "_2.png";
                gBarCodePrint_Receipt.ExportToImage(CurrentDirectory);

                BarCodePrint_Receipt gBarCodePrint_Receipt_3 = new BarCodePrint_Receipt(nTable, 2);


                sInvoiceImage3 = AppDomain.CurrentDomain.BaseDirectory + @"BarcodeImages\";
                sInvoiceImage3 = sInvoiceImage3 + _nRow["invc_no"].ToString() + "_3.png";
                gBarCodePrint_Receipt_3.ExportToImage(sInvoiceImage3);

                // The classification code is upper-cased and exported with mode 1 as
                // "<code>_1.png". The Border call below receives the image path.
                string s_sub_no = _nRow["p_clsfcd"].ToString();
                s_sub_no = s_sub_no.ToUpper();  // 영어 대문자로 바꿈.

                BarCodePrint_Receipt gBarCodePrint_Receipt_2 = new BarCodePrint_Receipt(GVar.Db.GetDataTable("SELECT 1 as num, '" + s_sub_no.Replace("'", "''") + "' as name_1, '" + s_sub_no.Replace("'", "''") + "' as pce_bcode_1 FROM dual", true, false), 1);

                sSubNoImage = AppDomain.CurrentDomain.BaseDirectory + @"BarcodeImages\";
                sSubNoImage = sSubNoImage + s_sub_no + "_1.png";
                gBarCodePrint_Receipt_2.ExportToImage(sSubNoImage);


                string s_invoice_no = _nRow["invc_no"].ToString();
                // A 12-character invoice number is shown as three groups of four, e.g.
                // "123412341234" as "1234-1234-1234". Other lengths print unchanged.
                if(s_invoice_no.Length == 12) {
                    s_invoice_no = s_invoice_no.Substring(0, 4) + "-" + s_invoice_no.Substring(4, 4) + "-" + s_invoice_no.Substring(8, 4);
                }

                // The invoice number and takeDt are drawn in two places, at left offsets 20 and 75
                // and again at 116 and 179.
                _wnd.Document.AddBorder(_wnd.Border(m_dCanvasLeft + 20, m_dCanvasTop + 1, 44, 7.5, s_invoice_no, Loginwdbackground1, 14, TextAlignment.Left, true, false, false, true, true, FontFamily));
                _wnd.Document.AddBorder(_wnd.Border(m_dCanvasLeft + 75, m_dCanvasTop + 1, 20, 7.5, _nRow["takeDt"].ToString(), Loginwdbackground1, 12, TextAlignment.Left, true, false, false, true, true, FontFamily));

                _wnd.Document.AddBorder(_wnd.Border(m_dCanvasLeft + 116, m_dCanvasTop + 1, 44, 7.5, s_invoice_no, Loginwdbackground1, 14, TextAlignment.Left, true, false, false, true, true, FontFamily));
                _wnd.Document.AddBorder(_wnd.Border(m_dCanvasLeft + 179, m_dCanvasTop + 1, 20, 7.5, _nRow["takeDt"].ToString(), Loginwdbackground1, 12, TextAlignment.Left, true, false, false, true, true, FontFamily));

                // The Border calls that receive an image path, here and for the two other
                // barcodes, set the second boolean to true.
                _wnd.Document.AddBorder(_wnd.Border(m_dCanvasLeft + 7, m_dCanvasTop + 9, 28, 16, sSubNoImage, Loginwdbackground1, 44, TextAlignment.Center, true, true, false, true, true, FontFamily, VerticalAlignment.Top, 1, 1));

                // The classification code is split into its first character and the rest, drawn at
                // sizes 40 and 64; for example, "A12" becomes "A" and "12". An empty code leaves
                // both parts empty.
                tempstr = _nRow["p_clsfcd"].ToString();
                if (tempstr != "") {
                    v_strBnCode_1 = tempstr.Substring(0, 1);
                    v_strBnCode_2 = tempstr.Substring(1, tempstr.Length - 1);
                }

                _wnd.Document.AddBorder(
                    _wnd.Border(m_dCanvasLeft + 41, m_dCanvasTop + 10, 7, 17
                    , v_strBnCode_1, Loginwdbackground1, 40, TextAlignment.Left, true, false, false, true, true, FontFamily));

                _wnd.Document.AddBorder(
                    _wnd.Border(m_dCanvasLeft + 48, m_dCanvasTop + 8, 40, 17
                    , v_strBnCode_2, Loginwdbackground1, 64, TextAlignment.Left, true, false, false, false, true, FontFamily));

                // The sub code follows the classification code with a leading hyphen.
                _wnd.Document.AddBorder(
                    _wnd.Border(m_dCanvasLeft + 83, m_dCanvasTop + 11, 20, 17
                    , "-" + _nRow["p_subclsfcd"].ToString(), Loginwdbackground1, 22, TextAlignment.Left, true, false, false, true, true, FontFamily, VerticalAlignment.Top, 1.5, 2.2));

                // The receiver line is the name followed by whichever of the phone and mobile
                // numbers are present, each ten spaces apart.
                tempstr = _nRow["rcvCustNm"].ToString();
                if (_nRow["rcvTelNo"].ToString() != "" && _nRow["rcvHandNo"].ToString() != "") {
                    tempstr = tempstr + "          " + _nRow["rcvTelNo"].ToString() + "          " + _nRow["rcvHandNo"].ToString();
                } else if (_nRow["rcvTelNo"].ToString() != "" && _nRow["rcvHandNo"].ToString() == "") {
                    tempstr = tempstr + "          " + _nRow["rcvTelNo"].ToString();
                } else if (_nRow["rcvTelNo"].ToString() == "" && _nRow["rcvHandNo"].ToString() != "") {
                    tempstr = tempstr + "          " + _nRow["rcvHandNo"].ToString();
                }

                _wnd.Document.AddBorder(_wnd.Border(m_dCanvasLeft + 108, m_dCanvasTop + 17, 82, 5, tempstr, Loginwdbackground1, 12, TextAlignment.Left, true, false, false, false, true, FontFamily));

                _wnd.Document.AddBorder(_wnd.Border(m_dCanvasLeft + 108, m_dCanvasTop + 65, 82, 5, _nRow["rcvCustNm"].ToString(), Loginwdbackground1, 12, TextAlignment.Left, true, false, false, false, true, FontFamily));
                _wnd.Document.AddBorder(_wnd.Border(m_dCanvasLeft + 108, m_dCanvasTop + 70, 82, 5, _nRow["rcvTelNo"].ToString(), Loginwdbackground1, 12, TextAlignment.Left, true, false, false, false, true, FontFamily));
                _wnd.Document.AddBorder(_wnd.Border(m_dCanvasLeft + 108, m_dCanvasTop + 73, 82, 5, _nRow["rcvHandNo"].ToString(), Loginwdbackground1, 12, TextAlignment.Left, true, false, false, false, true, FontFamily));


                // Longer classification addresses get smaller type: under 12 characters size 30,
                // 12 to 16 characters size 20, and 17 or more size 18.
                if (_nRow["p_clsfaddr"].ToString().Length < 12) {
                    _wnd.Document.AddBorder(_wnd.Border(m_dCanvasLeft + 108, m_dCanvasTop + 8, 92, 10, _nRow["p_clsfaddr"].ToString(), Loginwdbackground1, 30, TextAlignment.Left, true, false, false, false, true, FontFamily));
                } else if (_nRow["p_clsfaddr"].ToString().Length < 17) {
                    _wnd.Document.AddBorder(_wnd.Border(m_dCanvasLeft + 108, m_dCanvasTop + 8, 92, 10, _nRow["p_clsfaddr"].ToString(), Loginwdbackground1, 20, TextAlignment.Left, true, false, false, false, true, FontFamily));
                } else {
                    _wnd.Document.AddBorder(_wnd.Border(m_dCanvasLeft + 108, m_dCanvasTop + 8, 92, 10, _nRow["p_clsfaddr"].ToString(), Loginwdbackground1, 18, TextAlignment.Left, true, false, false, true, true, FontFamily));
                }

                // The receiver address, main and detail joined by a space, is drawn in two places.
                // The first invoice barcode image goes at left 8, top 73.
                tempstr = _nRow["rcvCustAddr1"].ToString() + " " + _nRow["rcvCustAddr2"].ToString();
                _wnd.Document.AddBorder(_wnd.Border(m_dCanvasLeft + 108, m_dCanvasTop + 22, 92, 20, tempstr, Loginwdbackground1, 12, TextAlignment.Left, true, false, false, true, true, FontFamily, VerticalAlignment.Top));
                _wnd.Document.AddBorder(_wnd.Border(m_dCanvasLeft + 108, m_dCanvasTop + 78, 92, 20, tempstr, Loginwdbackground1, 12, TextAlignment.Left, true, false, false, true, true, FontFamily, VerticalAlignment.Top));
                _wnd.Document.AddBorder(_wnd.Border(m_dCanvasLeft + 8, m_dCanvasTop + 73, 38, 7, CurrentDirectory, Loginwdbackground1, 30, TextAlignment.Center, true, true, false, true, true, FontFamily, VerticalAlignment.Top, 1, 1));

                // 수량
                tempstr = _nRow["box"].ToString();

                _wnd.Document.AddBorder(_wnd.Border(m_dCanvasLeft + 110, m_dCanvasTop + 47, 18, 5, tempstr, Loginwdbackground1, 15, TextAlignment.Right, true, false, false, false, true, FontFamily));

                // 운임
                if (_nRow["freightcode"].ToString() == "신용") {
                    // With freightcode "신용" the charge prints as 0; otherwise shipcharge is
                    // printed.
                    tempstr = "0";
                } else {
                    tempstr = _nRow["shipcharge"].ToString();
                }
                _wnd.Document.AddBorder(_wnd.Border(m_dCanvasLeft + 143, m_dCanvasTop + 47, 15, 5, tempstr, Loginwdbackground1, 15, TextAlignment.Right, true, false, false, false, true, FontFamily));

                tempstr = _nRow["freightcode"].ToString();

                _wnd.Document.AddBorder(_wnd.Border(m_dCanvasLeft + 182, m_dCanvasTop + 47, 10, 5, tempstr, Loginwdbackground1, 15, TextAlignment.Right, true, false, false, false, true, FontFamily));

                // The sender line joins name and phone ten spaces apart; name and phone also
                // appear separately lower down.
                tempstr = _nRow["sndCustNm"].ToString() + "          " + _nRow["sndTelNo"].ToString();
                _wnd.Document.AddBorder(_wnd.Border(m_dCanvasLeft + 108, m_dCanvasTop + 33, 92, 5, tempstr, Loginwdbackground1, 12, TextAlignment.Left, true, false, false, true, true, FontFamily));

                _wnd.Document.AddBorder(_wnd.Border(m_dCanvasLeft + 108, m_dCanvasTop + 84, 92, 5, _nRow["sndCustNm"].ToString(), Loginwdbackground1, 12, TextAlignment.Left, true, false, false, true, true, FontFamily));
                _wnd.Document.AddBorder(_wnd.Border(m_dCanvasLeft + 108, m_dCanvasTop + 87, 92, 5, _nRow["sndTelNo"].ToString(), Loginwdbackground1, 12, TextAlignment.Left, true, false, false, true, true, FontFamily));

                if (_nRow["freightcode"].ToString() == "신용") {
                    tempstr = _nRow["freightcode"].ToString() + "   /   " + "0";
                } else {
                    tempstr = _nRow["freightcode"].ToString() + "   /   " + _nRow["shipcharge"].ToString();
                }
                _wnd.Document.AddBorder(_wnd.Border(m_dCanvasLeft + 172, m_dCanvasTop + 86, 35, 5, tempstr, Loginwdbackground1, 12, TextAlignment.Left, true, false, false, false, true, FontFamily));

                tempstr = _nRow["sndCustAddr1"].ToString() + " " + _nRow["sndCustAddr2"].ToString();
                _wnd.Document.AddBorder(_wnd.Border(m_dCanvasLeft + 108, m_dCanvasTop + 91, 92, 10, tempstr, Loginwdbackground1, 12, TextAlignment.Left, true, false, false, true, true, FontFamily, VerticalAlignment.Top));

                // Product lines are matched by invoiceno_det_moto and sorted by midx and then seq.
                DataRow[] nRow_1 = _dtProdTable.Select(" invoiceno_det_moto = '" + _nRow["invc_no"].ToString() + "'", "midx, seq");
                if (nRow_1.Length > 0) {
                    // With _iCnt at 1 the start index is 0, so every matching line is listed.
                    int iStartRow = _iCnt * 8 - 8;

                    // Under AddonZalletra563Yn the remark comes from the first product line, and
                    // only when that table has a remarks column.
                    if (GVar.ConfigDB.AddonZalletra563Yn) {
                        if (tempName == "" && nRow_1[0].Table.Columns.IndexOf("remarks") != -1) {
                            tempName = nRow_1[0]["remarks"].ToString();
                        }
                    }

                    tempstr = string.Empty;
                    for (int j = iStartRow; j < nRow_1.Length; j++) {
                        // Freight lines are left out. Each entry is the name and the quantity
                        // formatted with thousands separators and up to five decimals, e.g. 1234.5
                        // as "1,234.5". The final ", " is cut off.
                        if (nRow_1[j]["pname"].ToString() != "운임비" && nRow_1[j]["pname"].ToString() != "도서산간 추가운임") {
                            tempstr += nRow_1[j]["pname"].ToString() + " " + string.Format("{0:#,##0.#####}", nRow_1[j]["qty"]) + ", ";
                        }
                    }

                    if (tempstr.Length > 0) {
                        tempstr = tempstr.Substring(0, tempstr.Length - 2);
                    }
                    _wnd.Document.AddBorder(_wnd.Border(m_dCanvasLeft + 5, m_dCanvasTop + 27.1, 96, 24.6, tempstr, Loginwdbackground1, 11, TextAlignment.Left, false, false, false, true, true, FontFamily, VerticalAlignment.Top));
                }

                // A fixed handling notice is drawn at size 38.
                _wnd.Document.AddBorder(_wnd.Border(m_dCanvasLeft + 5, m_dCanvasTop + 52.5, 96, 13, "도자기제품 취급주의", Loginwdbackground1, 38, TextAlignment.Left, true, false, false, false, true, FontFamily, VerticalAlignment.Top, 0, 0, "0", true));

                // The flag decides which remark prints: the product line's remark in one place, or
                // the row's remarks in two places.
                if (GVar.ConfigDB.AddonZalletra563Yn) {
                    _wnd.Document.AddBorder(_wnd.Border(m_dCanvasLeft + 5, m_dCanvasTop + 86, 75, 5, tempName, Loginwdbackground1, 12, TextAlignment.Left, false, false, false, false, true, FontFamily, VerticalAlignment.Top));
                } else {
                    _wnd.Document.AddBorder(_wnd.Border(m_dCanvasLeft + 5, m_dCanvasTop + 68, 96, 5, _nRow["remarks"].ToString(), Loginwdbackground1, 12, TextAlignment.Left, false, false, false, false, true, FontFamily, VerticalAlignment.Top));
                    _wnd.Document.AddBorder(_wnd.Border(m_dCanvasLeft + 104, m_dCanvasTop + 41, 92, 5, _nRow["remarks"].ToString(), Loginwdbackground1, 12, TextAlignment.Left, false, false, false, false, true, FontFamily, VerticalAlignment.Top));
                }

                // 보점 기사 정보
                tempstr = _nRow["p_clldlcbranshortnm"].ToString();

                // The branch short name from the classification lookup is drawn here, with the
                // delivery employee name below it.
                _wnd.Document.AddBorder(_wnd.Border(m_dCanvasLeft + 49, m_dCanvasTop + 84, 115, 10, tempstr, Loginwdbackground1, 20, TextAlignment.Left, true, false, false, false, true, FontFamily, VerticalAlignment.Top));

                // The third barcode image and the formatted invoice number under it sit at left
                // 152.
                _wnd.Document.AddBorder(_wnd.Border(m_dCanvasLeft + 152, m_dCanvasTop + 52.5, 36, 22, sInvoiceImage3, Loginwdbackground1, 14, TextAlignment.Center, true, true, false, true, true, FontFamily, VerticalAlignment.Top, 1, 1));
                _wnd.Document.AddBorder(_wnd.Border(m_dCanvasLeft + 152, m_dCanvasTop + 71, 36, 10, s_invoice_no, Loginwdbackground1, 10, TextAlignment.Center, false, false, false, false, true, FontFamily));
                _wnd.Document.AddBorder(_wnd.Border(m_dCanvasLeft + 51, m_dCanvasTop + 90, 20, 10, _nRow["p_clldlvempnm"].ToString(), Loginwdbackground1, 19, TextAlignment.Right, false, false, false, false, true, FontFamily));

                // An empty nickname is drawn as it is. A non-empty one gets a hyphen after its
                // first character, e.g. "AB1" becomes "A-B1", and a one-character nickname ends
                // with the hyphen.
                if (string.IsNullOrEmpty(_nRow["p_clldlvempnicknm"].ToString())) {
                    _wnd.Document.AddBorder(_wnd.Border(m_dCanvasLeft + 77, m_dCanvasTop + 90, 20, 10, _nRow["p_clldlvempnicknm"].ToString(), Loginwdbackground1, 19, TextAlignment.Center, true, false, false, false, true, FontFamily));
                } else {
                    _wnd.Document.AddBorder(_wnd.Border(m_dCanvasLeft + 77, m_dCanvasTop + 90, 20, 10, _nRow["p_clldlvempnicknm"].ToString().Insert(1, "-"), Loginwdbackground1, 19, TextAlignment.Center, true, false, false, false, true, FontFamily));
                }
            }
        }

        /// <summary>
        /// 주소 ZipCode Return
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        public static string GetZipCodeByAddress(string address) {
            // Returns the road-address zone number of the first search hit. A search with no hits
            // returns a fixed Korean message, and any exception, including a first hit without a
            // road address, returns another message with the exception text. Callers can only tell
            // a code from an error by the content of the string.
            string apiKey = "YOUR_KAKAO_REST_API_KEY";
            // The address is URL-escaped into the query string.
            string baseUrl = "https://dapi.kakao.com/v2/local/search/address.json?query=" + Uri.EscapeDataString(address);

            try {
                var request = WebRequest.Create(baseUrl);
                // The REST key goes in the Authorization header after the "KakaoAK " prefix.
                request.Headers.Add("Authorization", "KakaoAK " + apiKey);

                using (var response = request.GetResponse())
                using (var stream = response.GetResponseStream())
                using (var reader = new StreamReader(stream)) {
                    var json = reader.ReadToEnd();
                    var result = JObject.Parse(json);
                    var documents = (JArray)result["documents"];

                    if(documents.Count > 0) {
                        return (string)documents[0]["road_address"]["zone_no"];
                    } else {
                        return "주소를 찾을 수 없습니다.";
                    }
                }
            }
            catch (Exception ex) {
                return "오류가 발생했습니다: " + ex.Message;
            }
        }

        /// <summary>
        /// 주소 읍/면/동 정보 Reutrn
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        public static JArray GetByAddress(string address) {
            // Sets the same process-wide TLS protocol list as GetJsonCom before any request is
            // made.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 |
                                                    SecurityProtocolType.Tls13;

            string apiKey = "YOUR_KAKAO_REST_API_KEY";
            int retryCount = 0;

            // Returns the documents array only when it is non-empty. With no hits it rewrites the
            // address once and tries again, so at most two requests are sent. Each pass rebuilds
            // the URL from the current address, so the retry sends the rewritten address.
            while(true) {
                string baseUrl = "https://dapi.kakao.com/v2/local/search/address.json?query=" + Uri.EscapeDataString(address);

                try {
                    var request = WebRequest.Create(baseUrl);
                    request.Headers.Add("Authorization", "KakaoAK " + apiKey);

                    using (var response = request.GetResponse())
                    using (var stream = response.GetResponseStream())
                    using (var reader = new StreamReader(stream)) {
                        var json = reader.ReadToEnd();
                        var result = JObject.Parse(json);
                        var documents = (JArray)result["documents"];

                        // A hit is returned at once, which lets callers rely on index 0 existing.
                        if (documents.Count > 0) {
                            return documents;
                        } else {

                            // retryCount allows one rewrite; a second empty result breaks out of
                            // the loop and returns null.
                            if (retryCount < 1) {
                                retryCount++;

                                string modifiedValue = string.Empty;
                                int commaIndex = address.IndexOf(',');
                                int openParenIndex = address.IndexOf('(');
                                int closeParenIndex = address.IndexOf(')');

                                // With a comma before any parenthesis, the text after the comma is
                                // wrapped in parentheses: "A,B" becomes "A, (B)" and "A,B(C)"
                                // becomes "A, (B(C))".
                                if (commaIndex != -1) {
                                    // 콤마가 있는 경우, 콤마 위치에 따라 처리
                                    if (openParenIndex == -1) {
                                        // 콤마만 있고 괄호가 없는 경우
                                        if(address.Length > commaIndex + 1) {
                                            modifiedValue = address.Substring(0, commaIndex) + ", (" + address.Substring(commaIndex + 1) + ")";
                                        }

                                    } else if (commaIndex < openParenIndex) {
                                        // 콤마가 괄호 앞에 있는 경우
                                        if(address.Length > commaIndex + 1) {
                                            modifiedValue = address.Substring(0, commaIndex) + ", (" + address.Substring(commaIndex + 1) + ")";
                                        }

                                    } else {
                                        // 콤마가 괄호 뒤에 있는 경우
                                        if (closeParenIndex != -1) {
                                            // When the first comma comes after an opening
                                            // parenthesis, the first comma after the closing
                                            // parenthesis is used instead: "A(B),C" becomes "A(B),
                                            // (C)". With no such comma, nothing is rewritten.
                                            commaIndex = address.IndexOf(',', closeParenIndex);

                                            if (commaIndex != -1 && address.Length > commaIndex + 1) {
                                                modifiedValue = address.Substring(0, commaIndex) + ", (" + address.Substring(commaIndex + 1) + ")";
                                            }
                                        }
                                    }
                                } else {
                                    // 콤마가 없는 경우
                                    if (closeParenIndex != -1 && address.Length > closeParenIndex + 1) {
                                        // Without a comma, the text after the closing parenthesis
                                        // is wrapped and the closing parenthesis itself is
                                        // dropped: "A(B)C" becomes "A(B (C)".
                                        modifiedValue = address.Substring(0, closeParenIndex) + " (" + address.Substring(closeParenIndex + 1) + ")";
                                    }
                                }

                                // An empty rewrite, such as one caused by a comma at the very end,
                                // ends the search with null instead of repeating the same query.
                                if (modifiedValue != string.Empty) {
                                    address = modifiedValue;
                                } else {
                                    break;
                                }

                                continue;
                            }

                            break;
                        }
                    }
                }
                catch (Exception) {
                    // Any exception, whether from the request or from parsing, ends the search
                    // with null and shows no message.
                    break;
                }
            }

            return null;
        }

        /// <summary>
        /// Rebuilds a phone number as three parts from its joined digits when the split did not
        /// give three. Numbers already in three parts, or whose joined digits are one character or
        /// fewer, come back unchanged.
        /// </summary>
        private static string[] TelnoCheck(string[] _tmp) {
            // 3자리로 만들기 위한 코드(기본 010)
            string[] _telnoSet = new string[3];
            string joinTelno = string.Join("", _tmp);

            if (_tmp.Length != 3 && joinTelno.Length > 1) {
                // Numbers starting "02" split into 2-3-4 digits at length 9 and 2-4-4 at length
                // 10. Any other length leaves all three slots null.
                if (joinTelno.Substring(0, 2) == "02") {
                    if (joinTelno.Length == 9) {
                        _telnoSet[0] = "02";
                        _telnoSet[1] = joinTelno.Substring(2, 3);
                        _telnoSet[2] = joinTelno.Substring(5, 4);
                    } else if (joinTelno.Length == 10) {
                        _telnoSet[0] = "02";
                        _telnoSet[1] = joinTelno.Substring(2, 4);
                        _telnoSet[2] = joinTelno.Substring(6, 4);
                    }
                } else {
                    // Other numbers split by length: 12 as 4-4-4, 11 as 3-4-4 (whether or not it
                    // starts with "010"), and 10 as 3-3-4. Any other length returns the original
                    // parts. For example, an 11-digit mobile number passed as two parts comes back
                    // as 3-4-4.
                    if (joinTelno.Length == 12) {
                        _telnoSet[0] = joinTelno.Substring(0, 4);
                        _telnoSet[1] = joinTelno.Substring(4, 4);
                        _telnoSet[2] = joinTelno.Substring(8, 4);
                    } else if (joinTelno.Length == 11 && joinTelno.Substring(0, 3) == "010") {
                        _telnoSet[0] = "010";
                        _telnoSet[1] = joinTelno.Substring(3, 4);
                        _telnoSet[2] = joinTelno.Substring(7, 4);
                    } else if (joinTelno.Length == 10) {
                        _telnoSet[0] = joinTelno.Substring(0, 3);
                        _telnoSet[1] = joinTelno.Substring(3, 3);
                        _telnoSet[2] = joinTelno.Substring(6, 4);
                    } else if (joinTelno.Length == 11) {
                        _telnoSet[0] = joinTelno.Substring(0, 3);
                        _telnoSet[1] = joinTelno.Substring(3, 4);
                        _telnoSet[2] = joinTelno.Substring(7, 4);
                    } else {
                        _telnoSet = _tmp;
                    }
                }
            } else {
                _telnoSet = _tmp;
            }
            return _telnoSet;
        }

        /// <summary>
        /// Replaces only the first space-separated word of an address. Several long city names
        /// become short ones, e.g. "부산광역시" to "부산", while some short forms become the longer
        /// special-autonomous names, e.g. "제주" to "제주특별자치도". Unlisted first words and all later
        /// words stay as they are.
        /// </summary>
        public static string ChangeAddress(string _addr) {
            string sGetValue = string.Empty;
            // Splitting on single spaces keeps empty entries, so runs of spaces survive the
            // rejoin. A leading space makes the first word empty, and then nothing is replaced.
            string[] td = _addr.Split(' ');

            switch (td[0]) {
                case "서울시":
                case "서울특별시":
                    td[0] = "서울";
                    break;
                case "대구광역시":
                case "대구시":
                    td[0] = "대구";
                    break;
                case "부산광역시":
                case "부산시":
                    td[0] = "부산";
                    break;
                case "인천광역시":
                case "인천시":
                    td[0] = "인천";
                    break;
                case "대전광역시":
                case "대전시":
                    td[0] = "대전";
                    break;
                case "광주광역시":
                case "광주시":
                    td[0] = "광주";
                    break;
                case "울산광역시":
                case "울산시":
                    td[0] = "울산";
                    break;
                case "세종시":
                case "세종":
                    td[0] = "세종특별자치시";
                    break;
                case "경기도":
                case "경기":
                    td[0] = "경기";
                    break;
                case "강원":
                case "강원도":
                    td[0] = "강원특별자치도";
                    break;
                case "충청북도":
                    td[0] = "충북";
                    break;
                case "충청남도":
                    td[0] = "충남";
                    break;
                case "전라북도":
                case "전북":
                    td[0] = "전북특별자치도";
                    break;
                case "전라남도":
                    td[0] = "전남";
                    break;
                case "경상북도":
                    td[0] = "경북";
                    break;
                case "경상남도":
                    td[0] = "경남";
                    break;
                case "제주":
                case "제주도":
                    td[0] = "제주특별자치도";
                    break;
            }

            // The words are joined back with single spaces; for example, "경기도 X Y" becomes "경기 X
            // Y".
            sGetValue = string.Join(" ", td);

            return sGetValue;
        }
        #endregion
    }
}

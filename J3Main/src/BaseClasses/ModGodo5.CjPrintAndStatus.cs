
/*
 * Lays out a parcel shipping label on a print preview window and pushes order status changes to
 * two online storefronts. It can also mask names and phone numbers for display. PrintCjInvoice
 * first writes three barcode PNG files under the application's BarcodeImages folder, then
 * positions text and those images at fixed millimetre-style offsets shifted by the invoice margin
 * settings. GodoStatusChange reads one sale order detail row and its API keys from the local
 * database, fetches the remote order, picks a status code and calls GodoOrderUpdate.
 * SetAllalorCafe24SyncStatus posts a JSON body over HTTPS and reports any error message only when
 * asked to.
 */
using DevExpress.Xpf.Grid;
using J3Main.BaseClasses.Report;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows;
using System.Windows.Media;
using System.Web.Hosting;
using System.Windows.Controls;
using DevExpress.Xpf.Printing;
using DevExpress.XtraReports.UI;
using System.Text.RegularExpressions;

namespace J3Main.BaseClasses
{
    public static partial class ModGodo5
    {
        /// <summary>
        /// Holds a protocol flag named for TLS 1.3 as a raw cast so it can be OR-ed with Tls12 when
        /// SetAllalorCafe24SyncStatus sets ServicePointManager.SecurityProtocol.
        /// </summary>
        private const SecurityProtocolType Tls13 = (SecurityProtocolType)12288;

        /// <summary>
        /// Reads every field it prints from _nRow, so a missing column such as invc_no, p_clsfcd or
        /// rcvTelNo throws before the label is complete. Borders already added stay on the
        /// document.
        /// </summary>
        private static void PrintCjInvoice(PrintPreviewWindow _wnd, DataRow _nRow)
        {
            string sFldValue = string.Empty;
            string sFldValue_1 = string.Empty;
            string sFldValue_2 = string.Empty;
            string sFldValue_3 = string.Empty;

            string sBarCode = string.Empty;
            string sBarImgPath = string.Empty;
            string sBarImgPath_2 = string.Empty;
            string sBarImgPath_3 = string.Empty;

            double dLeftMargin = 0;
            double dUpMargin = 0;
            string fnt = "HY견고딕";
            Color normal_gray = Colors.Black;

            // The margin settings are the only origin: every placement below is an offset from
            // these two values, so changing them moves the whole label together.
            dLeftMargin = dLeftMargin + GMod.ConvertToDouble(Properties.Settings.Default.Printer_Invoice_LeftMargin);
            dUpMargin = dUpMargin + GMod.ConvertToDouble(Properties.Settings.Default.Printer_Invoice_UpMargin);

            DataRow _dr;
            // Each barcode report gets a one-row table whose name_1 and pce_bcode_1 hold the same
            // value and whose num is 1.
            DataTable _dt = new DataTable();
            _dt.Columns.Add("num", typeof(int));
            _dt.Columns.Add("name_1", typeof(string));
            _dt.Columns.Add("pce_bcode_1", typeof(string));
            // Clone copies only the schema, so _dt2 starts empty and can carry the class code
            // barcode separately from the invoice number barcode.
            DataTable _dt2 = _dt.Clone();

            //송장번호 바코드
            _dr = _dt.NewRow();
            _dr["num"] = 1;
            _dr["name_1"] = _nRow["invc_no"].ToString();
            _dr["pce_bcode_1"] = _nRow["invc_no"].ToString();
            _dt.Rows.Add(_dr);

            // The same invoice number is rendered twice with different second arguments (2 and 3).
            // The file suffixes _2 and _3 keep the two images apart, because both files are named
            // after the invoice number.
            BarCodePrint_Receipt rptb = new BarCodePrint_Receipt(_dt, 2);
            sBarCode = AppDomain.CurrentDomain.BaseDirectory + @"BarcodeImages\";
            sBarImgPath = sBarCode + _nRow["invc_no"].ToString() + "_2.png";
            rptb.ExportToImage(sBarImgPath);

            BarCodePrint_Receipt rptb1 = new BarCodePrint_Receipt(_dt, 3);
            sBarCode = AppDomain.CurrentDomain.BaseDirectory + @"BarcodeImages\";
            sBarImgPath_2 = sBarCode + _nRow["invc_no"].ToString() + "_3.png";
            rptb1.ExportToImage(sBarImgPath_2);

            //코드 바코드
            sFldValue = _nRow["p_clsfcd"].ToString() + _nRow["p_subclsfcd"].ToString();
            sFldValue = sFldValue.ToUpper();

            _dr = _dt2.NewRow();
            _dr["num"] = 1;
            _dr["name_1"] = sFldValue;
            _dr["pce_bcode_1"] = sFldValue;
            _dt2.Rows.Add(_dr);

            // Builds the barcode from p_clsfcd followed by p_subclsfcd, uppercased. For example
            // "a12" and "3b" become "A123B", and the file is named "A123B_1.png", so orders
            // sharing a code reuse and overwrite one file.
            BarCodePrint_Receipt rptb2 = new BarCodePrint_Receipt(_dt2, 1);
            sBarCode = AppDomain.CurrentDomain.BaseDirectory + @"BarcodeImages\";
            sBarImgPath_3 = sBarCode + sFldValue + "_1.png";
            rptb2.ExportToImage(sBarImgPath_3);

            sFldValue_3 = _nRow["invc_no"].ToString();
            // Only a 12-character invoice number is split into 4-4-4 groups. For example
            // "123456789012" prints as "1234-5678-9012"; any other length prints unchanged.
            if (sFldValue_3.Length == 12)
            {
                sFldValue_3 = sFldValue_3.Substring(0, 4) + "-" + sFldValue_3.Substring(4, 4) + "-" + sFldValue_3.Substring(8, 4);
            }

            // Negative vertical offsets (-1) lift the larger 17-point invoice number and reprint
            // label slightly above the other header items.
            _wnd.Document.AddBorder(_wnd.Border(dLeftMargin + 14, dUpMargin - 1, 44, 10, sFldValue_3,
                normal_gray, 17, TextAlignment.Left, true, false, false, true, true,
                fnt, System.Windows.VerticalAlignment.Center, 0, 0, "0"));

            _wnd.Document.AddBorder(_wnd.Border(dLeftMargin + 60, dUpMargin + 0, 20, 7.5, _nRow["takeDt"].ToString(),
                normal_gray, 12, TextAlignment.Left, true, false, false, true, true,
                fnt, System.Windows.VerticalAlignment.Center, 0, 0, "0"));

            _wnd.Document.AddBorder(_wnd.Border(dLeftMargin + 86, dUpMargin + 0, 10, 7.5, "1/1",
                normal_gray, 12, TextAlignment.Left, true, false, false, true, true,
                fnt, System.Windows.VerticalAlignment.Center, 0, 0, "0"));

            _wnd.Document.AddBorder(_wnd.Border(dLeftMargin + 100, dUpMargin - 1, 23, 10, "재출력: 1",
                normal_gray, 17, TextAlignment.Left, true, false, false, true, true,
                fnt, System.Windows.VerticalAlignment.Center, 0, 0, "0"));

            // Image placements pass a barcode file path where text placements pass a string, with
            // the second boolean set to true. The file must already exist, which is why the
            // exports above run first.
            _wnd.Document.AddBorder(_wnd.Border(dLeftMargin + 7, dUpMargin + 8, 28, 14, sBarImgPath_3,
                normal_gray, 40, TextAlignment.Center, true, true, false, true, true,
                fnt, System.Windows.VerticalAlignment.Top, 1.0, 1.0, "0"));

            sFldValue = _nRow["p_clsfcd"].ToString();
            // An empty class code leaves both parts empty. Otherwise the first character is
            // printed apart from the rest, so "A12" shows "A" at 40 points and "12" at 64 points.
            // A single-character code gives an empty second part.
            if (sFldValue != "")
            {
                sFldValue_1 = sFldValue.Substring(0, 1);
                sFldValue_2 = sFldValue.Substring(1, sFldValue.Length - 1);
            }

            _wnd.Document.AddBorder(_wnd.Border(dLeftMargin + 38, dUpMargin + 9, 7, 17, sFldValue_1,
                normal_gray, 40, TextAlignment.Left, true, false, false, true, true,
                fnt, System.Windows.VerticalAlignment.Center, 0, 0, "0"));

            _wnd.Document.AddBorder(_wnd.Border(dLeftMargin + 45, dUpMargin + 7, 40, 17, sFldValue_2,
                normal_gray, 64, TextAlignment.Left, true, false, false, false, true,
                fnt, System.Windows.VerticalAlignment.Center, 0, 0, "0"));

            // The sub-class code is printed after a dash next to the split class code, e.g. "-
            // 3b". It is printed as stored, unlike the uppercased barcode value.
            _wnd.Document.AddBorder(_wnd.Border(dLeftMargin + 80, dUpMargin + 9, 20, 17, "- " + _nRow["p_subclsfcd"].ToString(),
                normal_gray, 26, TextAlignment.Left, true, false, false, true, true,
                fnt, System.Windows.VerticalAlignment.Top, 1.2, 2.0, "0"));

            sFldValue = _nRow["rcvCustNm"].ToString();

            // Appends the receiver's phone numbers after two spaces. Both present gives "name
            // tel/hand", exactly one gives just that number, and neither leaves the name alone.
            if (_nRow["rcvTelNo"].ToString() != "" && _nRow["rcvHandNo"].ToString() != "")
            {
                sFldValue = sFldValue + "  " + _nRow["rcvTelNo"].ToString() + "/" + _nRow["rcvHandNo"].ToString();
            }
            else if (_nRow["rcvTelNo"].ToString() != "" && _nRow["rcvHandNo"].ToString() == "")
            {
                sFldValue = sFldValue + "  " + _nRow["rcvTelNo"].ToString();
            }
            else if (_nRow["rcvTelNo"].ToString() == "" && _nRow["rcvHandNo"].ToString() != "")
            {
                sFldValue = sFldValue + "  " + _nRow["rcvHandNo"].ToString();
            }

            _wnd.Document.AddBorder(_wnd.Border(dLeftMargin + 8, dUpMargin + 23, 82, 5, sFldValue,
                normal_gray, 14, TextAlignment.Left, true, false, false, false, true,
                fnt, System.Windows.VerticalAlignment.Center, 0, 0, "0"));

            sFldValue = _nRow["rcvCustAddr1"].ToString() + " " + _nRow["rcvCustAddr2"].ToString();

            _wnd.Document.AddBorder(_wnd.Border(dLeftMargin + 8, dUpMargin + 26, 82, 10, sFldValue,
                normal_gray, 14, TextAlignment.Left, true, false, false, true, true,
                fnt, System.Windows.VerticalAlignment.Center, 0, 0, "0"));

            // The invoice barcode exported with suffix _2 sits beside the receiver address block.
            _wnd.Document.AddBorder(_wnd.Border(dLeftMargin + 90, dUpMargin + 25, 32, 6, sBarImgPath,
                normal_gray, 14, TextAlignment.Center, true, true, false, true, true,
                fnt, System.Windows.VerticalAlignment.Top, 1.0, 1.0, "0"));

            // p_clsfaddr is printed twice, here at 30 points across the label and again lower at
            // 15 points.
            _wnd.Document.AddBorder(_wnd.Border(dLeftMargin + 8, dUpMargin + 35, 115, 10, _nRow["p_clsfaddr"].ToString(),
                normal_gray, 30, TextAlignment.Left, true, false, false, false, true,
                fnt, System.Windows.VerticalAlignment.Center, 0, 0, "0"));

            sFldValue = _nRow["sndCustNm"].ToString() + "  " + _nRow["sndTelNo"].ToString();

            _wnd.Document.AddBorder(_wnd.Border(dLeftMargin + 8, dUpMargin + 44, 57, 5, sFldValue,
                normal_gray, 10, TextAlignment.Left, true, false, false, false, true,
                fnt, System.Windows.VerticalAlignment.Center, 0, 0, "0"));

            sFldValue = _nRow["box"].ToString();

            _wnd.Document.AddBorder(_wnd.Border(dLeftMargin + 71, dUpMargin + 44, 18, 5, sFldValue,
                normal_gray, 10, TextAlignment.Right, true, false, false, false, true,
                fnt, System.Windows.VerticalAlignment.Center, 0, 0, "0"));

            // Shipping charge and freight code appear in both the sender row (offset 44) and the
            // lower stub row (offset 93), so a layout change usually needs both placements edited.
            sFldValue = _nRow["shipcharge"].ToString();

            _wnd.Document.AddBorder(_wnd.Border(dLeftMargin + 95, dUpMargin + 44, 15, 5, sFldValue,
                normal_gray, 10, TextAlignment.Right, true, false, false, false, true,
                fnt, System.Windows.VerticalAlignment.Center, 0, 0, "0"));

            sFldValue = _nRow["freightcode"].ToString();

            _wnd.Document.AddBorder(_wnd.Border(dLeftMargin + 115, dUpMargin + 44, 10, 5, sFldValue,
                normal_gray, 10, TextAlignment.Right, true, false, false, false, true,
                fnt, System.Windows.VerticalAlignment.Center, 0, 0, "0"));

            sFldValue = _nRow["sndCustAddr1"].ToString() + "  " + _nRow["sndCustAddr2"].ToString();

            _wnd.Document.AddBorder(_wnd.Border(dLeftMargin + 8, dUpMargin + 47, 115, 5, sFldValue,
                normal_gray, 10, TextAlignment.Left, true, false, false, false, true,
                fnt, System.Windows.VerticalAlignment.Center, 0, 0, "0"));

            sFldValue = _nRow["goodsNm"].ToString();

            // Goods names get a tall 30-unit box with top alignment so long text wraps downward
            // instead of being centred.
            _wnd.Document.AddBorder(_wnd.Border(dLeftMargin + 4, dUpMargin + 51, 120, 30, sFldValue,
                normal_gray, 15, TextAlignment.Left, true, false, false, true, true,
                fnt, System.Windows.VerticalAlignment.Top, 0, 0, "0"));

            _wnd.Document.AddBorder(_wnd.Border(dLeftMargin + 4, dUpMargin + 84, 75, 5, _nRow["p_clsfaddr"].ToString(),
                normal_gray, 15, TextAlignment.Left, true, false, false, false, true,
                 fnt, System.Windows.VerticalAlignment.Top, 0, 0, "0"));

            _wnd.Document.AddBorder(_wnd.Border(dLeftMargin + 4, dUpMargin + 89, 75, 5, _nRow["remarks"].ToString(),
                normal_gray, 12, TextAlignment.Left, true, false, false, false, true,
                fnt, System.Windows.VerticalAlignment.Top, 0, 0, "0"));

            // Joins three delivery fields with dashes; empty fields still leave their dashes, e.g.
            // "A--B".
            sFldValue = _nRow["p_clldlcbranshortnm"].ToString() + "-" + _nRow["p_clldlvempnm"].ToString() + "-" + _nRow["p_clldlvempnicknm"].ToString();

            _wnd.Document.AddBorder(_wnd.Border(dLeftMargin + 6, dUpMargin + 93, 40, 5, sFldValue,
                normal_gray, 13, TextAlignment.Left, true, false, false, false, true,
                 fnt, System.Windows.VerticalAlignment.Top, 0, 0, "0"));

            sFldValue = _nRow["shipcharge"].ToString();

            _wnd.Document.AddBorder(_wnd.Border(dLeftMargin + 50, dUpMargin + 93, 14, 5, sFldValue,
                normal_gray, 13, TextAlignment.Right, true, false, false, false, true,
                fnt, System.Windows.VerticalAlignment.Center, 0, 0, "0"));

            sFldValue = _nRow["freightcode"].ToString();

            _wnd.Document.AddBorder(_wnd.Border(dLeftMargin + 70, dUpMargin + 93, 9, 5, sFldValue,
                normal_gray, 13, TextAlignment.Right, true, false, false, false, true,
                fnt, System.Windows.VerticalAlignment.Center, 0, 0, "0"));

            // The invoice barcode exported with suffix _3 goes in the lower right corner of the
            // label.
            _wnd.Document.AddBorder(_wnd.Border(dLeftMargin + 84, dUpMargin + 84, 40, 13, sBarImgPath_2,
                normal_gray, 14, TextAlignment.Center, true, true, false, true, true,
                fnt, System.Windows.VerticalAlignment.Top, 1.0, 1.0, "0"));
        }
        /// <summary>
        /// Returns without doing anything when the local row, partner key, either remote order
        /// number, or (for _iType 1) the invoice number is missing. No status is sent in those
        /// cases. The _db argument is not read; the lookup goes through GVar.Db.
        /// </summary>
        public static void GodoStatusChange(Database _db, DataRow _dtRow, int _iType = 0)
        {
            DataTable dt = null;
            DataTable dtOrderInfo = null;
            string sResult = string.Empty;
            string sFldName = string.Empty;
            string sFldValue = string.Empty;
            string sMootSStCd = string.Empty;
            string sInvoiceCompanySno = string.Empty;
            string sJ3InvoiceNo = string.Empty;
            string sFilter = string.Empty;

            string partner_key = string.Empty;
            string api_key = string.Empty;
            string godo5_orderno_mast = string.Empty;
            string godo5_orderno_det = string.Empty;

            // Default carrier number used when the remote order detail gives none; it is
            // overwritten from the remote row when one matches.
            sInvoiceCompanySno = "10";

            sFldName = "SELECT";
            sFldName += " a.midx, a.seq,";
            sFldName += " a.invoiceno_det_moto,";
            sFldName += " a.godo5_orderno_mast,";
            sFldName += " a.godo5_orderno_det,";
            sFldName += " IFNULL(k.partner_key, '') AS partner_key,";
            sFldName += " IFNULL(k.api_key, '') AS api_key";
            sFldName += " FROM";
            sFldName += " sale_ord_d AS a";
            sFldName += " INNER JOIN sale_ord_m AS b ON a.midx = b.midx";
            sFldName += " LEFT JOIN godo5_key AS k ON a.godo5_key_c = k.code";
            sFldName += " WHERE";
            // midx and seq are unboxed with an int cast, so the caller's row must hold them as
            // Int32 or an InvalidCastException is thrown before any query runs.
            sFldName += " a.midx = " + ((int)_dtRow["midx"]).ToString() + "";
            sFldName += " and a.seq = " + ((int)_dtRow["seq"]).ToString() + "";

            // The left join with IFNULL turns a missing key row into empty strings, which the
            // partner_key check below treats as "no key".
            dt = GVar.Db.GetDataTable(sFldName, true, false);

            if (dt == null || dt.Rows.Count <= 0)
            {
                return;
            }

            // midx plus seq is expected to identify a single detail line; only the first returned
            // row is used.
            DataRow irow = dt.Rows[0];

            partner_key = irow["partner_key"].ToString();
            api_key = irow["api_key"].ToString();

            godo5_orderno_mast = irow["godo5_orderno_mast"].ToString();
            godo5_orderno_det = irow["godo5_orderno_det"].ToString();
            sJ3InvoiceNo = irow["invoiceno_det_moto"].ToString();

            if (partner_key == "")
            {
                return;
            }
            else if (godo5_orderno_mast == "")
            {
                return;
            }
            else if (godo5_orderno_det == "")
            {
                return;
            }
            else if (_iType == 1 && sJ3InvoiceNo == "")
            {
                // _iType 1 needs a local invoice number because that number is sent with the
                // update; _iType 0 may send an empty one.
                return;
            }

            //고도몰 정보 가져오기
            dtOrderInfo = GodoOrderSearchDetail(partner_key, api_key, godo5_orderno_mast, "", "", "", "", "", "", "", false);

            // A failed or empty remote search ends the method silently; callers get no signal that
            // nothing was updated.
            if (dtOrderInfo == null) return;
            if (dtOrderInfo.Rows.Count == 0) return;

            sFilter = string.Empty;
            // Narrows the remote rows to this order and detail line by string comparison on
            // orderNo and detail_sno.
            sFilter = sFilter + "orderNo = '" + godo5_orderno_mast + "'";
            sFilter = sFilter + " AND detail_sno = '" + godo5_orderno_det + "'";

            DataRow[] drOrderInfo = dtOrderInfo.Select(sFilter);

            // Only an exact single match is updated. Zero matches or duplicates skip the call.
            if (drOrderInfo.Length == 1)
            {
                sMootSStCd = string.Empty;

                sInvoiceCompanySno = drOrderInfo[0]["detail_invoiceCompanySno"].ToString();
                sMootSStCd = drOrderInfo[0]["detail_orderStatusCode"].ToString();

                // An empty or "0" carrier number from the remote order falls back to the default.
                if (sInvoiceCompanySno == "" || sInvoiceCompanySno == "0")
                {
                    sInvoiceCompanySno = "10";
                }

                // Remote statuses d1, d2 and s1 are sent back unchanged. Any other status is
                // replaced by g1 when _iType is 0 and by d1 otherwise, so a detail already in one
                // of the three is never moved by this method.
                if (sMootSStCd == "d1" || sMootSStCd == "d2" || sMootSStCd == "s1")
                {
                    sMootSStCd = drOrderInfo[0]["detail_orderStatusCode"].ToString();
                }
                else
                {
                    if (_iType == 0)
                    {
                        sMootSStCd = "g1";
                    }
                    else
                    {
                        sMootSStCd = "d1";
                    }
                }

                // sResult receives the outcome but is not examined here.
                GodoOrderUpdate(partner_key, api_key, out sResult,
                    sMootSStCd, godo5_orderno_mast, godo5_orderno_det, sInvoiceCompanySno,
                    sJ3InvoiceNo, false);
            }
        }

        /// <summary>
        /// _iType 0 posts status "standby" together with _sTrackingNO; any other value posts
        /// "shipping" without a tracking number. Failures are shown in a message box only when
        /// _bMsgYn is true and are otherwise swallowed.
        /// </summary>
        public static void SetAllalorCafe24SyncStatus(int _iType, string _sOrder_Id, string _sTrackingNO = "", bool _bMsgYn = false)
        {
            // HTTP , HTTPS 사용시
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12
                | Tls13;

            // The security protocol set above applies to the whole application domain, so later
            // HTTPS calls elsewhere also use only TLS 1.2 and 1.3.
            try
            {

                JObject LandabexJson = new JObject();
                string sErrmsg = string.Empty;

                HttpWebRequest request = (HttpWebRequest)WebRequest.Create("https://shop.example/api/erp/changeOrder.php");
                string body;
                string data = string.Empty;

                request.Method = "POST";
                request.ContentType = "application/json";

                if (_iType == 0)
                {
                    data = "standby";

                    // The JSON is assembled by string concatenation. For example order "A1" and
                    // tracking "T9" give {"order_id": "A1", "status": "standby", "tracking_no":
                    // "T9"} with newlines between fields.
                    body = "{ \n \"order_id\": \"" + _sOrder_Id + "\",\n" + " \"status\": \"" + data + "\",\n"
                         + " \"tracking_no\": \"" + _sTrackingNO + "\"\n}";
                }
                else
                {
                    data = "shipping";

                    body = "{ \n \"order_id\": \"" + _sOrder_Id + "\",\n" + " \"status\": \"" + data + "\"\n}";
                }

                // ContentLength must equal the byte count written to the request stream, so it is
                // taken from the encoded array rather than the string.
                byte[] byteArray = Encoding.ASCII.GetBytes(body);

                request.ContentLength = byteArray.Length;
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(byteArray, 0, byteArray.Length);
                }

                string responseData = string.Empty;
                // GetResponse throws a WebException for error status codes, so those reach the
                // catch block rather than the status check below.
                using (var response = (HttpWebResponse)request.GetResponse())
                {
                    using (StreamReader stream = new StreamReader(response.GetResponseStream()))
                    {
                        // The body is read only on 200; any other non-throwing status leaves
                        // responseData empty and ends the method quietly.
                        if (response.StatusCode == HttpStatusCode.OK)
                        {
                            responseData = stream.ReadToEnd();
                        }

                        if (responseData.Equals(string.Empty))
                        {
                            LandabexJson = null;
                        }
                        else
                        {
                            LandabexJson = JObject.Parse(responseData);
                        }
                    }
                }

                // An empty response is treated as success with nothing to report.
                if (LandabexJson == null)
                {
                    return;
                }

                if (LandabexJson["error"] != null)
                {
                    // Walks the children of the "error" token and keeps the value of the property
                    // whose path is "error.message", e.g. {"error":{"message":"x"}} yields "x".
                    foreach (var item in LandabexJson["error"].ToArray())
                    {
                        if (item.Path.ToString() == "error.message")
                        {
                            sErrmsg = item.First.ToString();
                        }
                    }
                }

                if (sErrmsg != "")
                {
                    if (_bMsgYn)
                    {
                        MessageBox.Show("카폐24 주문상태 변경 실패사유 : \n\n" + sErrmsg, "확인");
                    }
                }
            }
            catch (Exception exp)
            {
                if (_bMsgYn)
                {
                    MessageBox.Show("카폐24 주문상태 변경 실패사유 : \n\n" + exp.Message, "확인");
                }
            }
        }

        /// <summary>
        /// Whitespace is removed before masking, so "김 민 준" is treated as "김민준" and returns "김*준".
        /// A blank name, or applyMask false, is returned exactly as given, spaces included.
        /// </summary>
        public static string MaskName(string name, bool applyMask = true)
        {
            if (applyMask == false || string.IsNullOrWhiteSpace(name))
                return name;

            // 공백 제거 (이름 중간 공백도 제거)
            string trimmedName = Regex.Replace(name, @"\s+", "");
            int len = trimmedName.Length;

            // 한글 여부 확인
            bool isKorean = Regex.IsMatch(trimmedName, @"^[가-힣]+$");

            // Only strings made entirely of Hangul syllables take this branch; Latin, digits or
            // mixed scripts fall to the other branch.
            if (isKorean)
            {
                switch (len)
                {
                    case 2:
                        // 두글자: 김*
                        return trimmedName[0] + "*";
                    case 3:
                        // 세글자: 김*준
                        return trimmedName[0] + "*" + trimmedName[2];
                    // Four or more Hangul characters keep the first and third. For example "가나다라마"
                    // becomes "가*다**". A single character also lands here and comes back unchanged
                    // because index 0 is kept.
                    default:
                        // 네글자 이상: 첫 글자와 세 번째 글자만 유지
                        char[] chars = trimmedName.ToCharArray();
                        for (int i = 0; i < len; i++)
                        {
                            if (i == 0 || i == 2)
                                continue; // 첫 글자, 세 번째 글자는 유지
                            chars[i] = '*';
                        }
                        return new string(chars);
                }
            }
            else
            {
                // 영어
                if (len < 2)
                {
                    // Non-Hangul names: one character is returned as is, two become "a*", three
                    // "a*c", four "a*c*", and five or more keep the first four, e.g. "Johnson"
                    // becomes "John***".
                    return trimmedName;
                }
                else if (len == 2)
                {
                    return trimmedName[0] + "*";
                }
                else if (len == 3)
                {
                    return trimmedName[0] + "*" + trimmedName[2];
                }
                else if (len == 4)
                {
                    return trimmedName[0] + "*" + trimmedName[2] + "*";
                }
                else
                {
                    // 다섯 글자 이상: 앞 네 글자만 유지
                    return trimmedName.Substring(0, 4) + new string('*', len - 4);
                }
            }
        }

        /// <summary>
        /// Masks only the last run of four digits that has no digit after it anywhere.
        /// "010-1234-5678" becomes "010-1234-****" and "01012345678" becomes "0101234****".
        /// "02-123-45" ends in a two-digit group and is returned unchanged. A blank value, or
        /// applyMask false, is returned as given.
        /// </summary>
        public static string MaskPhone(string phone, bool applyMask = true)
        {
            if (applyMask == false || string.IsNullOrWhiteSpace(phone))
                return phone;

            // 마지막 숫자 4자리 마스킹
            return Regex.Replace(phone, @"(\d{4})(?!.*\d)", "****");
        }
    }
}

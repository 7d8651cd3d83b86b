/*
 * Turns one order-lookup JSON response into a DataTable that has one row per group of adjacent
 * line items. NaverDetOrderGroupSearch_Passing walks the "data" array in order. Every item adds
 * its amounts, product order ID and package fee to running group state, and only the item whose
 * successor starts a new group writes a row. That row mixes group-wide values (summed amounts, the
 * joined ID list, the counted product name and the per-package delivery fee total) with every
 * other field copied from the closing item alone. The running state is cleared after each closing
 * item, so groups never share totals. Column names come from the schema of
 * NaverMarketOrderSearchDetEmptyTable, and writing a name that the schema lacks makes the DataRow
 * indexer throw.
 */
using MjWpfControls;
using MjWpfForms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics.Eventing.Reader;
using System.Runtime;
using J3Main.Properties;

namespace J3Main.BaseClasses
{
    public partial class ModNaverMarketApi
    {
        /// <summary>
        /// Converts an order lookup response into one DataTable row per group of line items. Items
        /// are grouped by order ID, or by order ID plus package number when _packGroupYn is true.
        /// Grouping only joins neighbouring items, so the items of one group must be adjacent in
        /// "data"; if they are split by another order's item, they produce separate rows. On any
        /// exception the method stops and passes the exception on to the caller: _dtTable stays
        /// null if the failure happens before the copy, and otherwise holds only the rows added so far.
        /// </summary>
        private void NaverDetOrderGroupSearch_Passing(string _sJson, out DataTable _dtTable, bool _packGroupYn = false)
        {

            // Set before the try block so the out parameter is assigned even when parsing fails at
            // once.
            _dtTable = null;
            // Reset for every item before it is checked. It ends up true when at least one of the
            // six known sections is present.
            bool InPut_YN = false;
            // The try wraps everything from the table copy onward, and the bare rethrow at the end
            // passes the original exception on without wrapping it. A caller therefore sees the
            // Newtonsoft or ADO.NET exception type of the step that failed, such as a JSON read
            // error or an ArgumentException from a failed token cast.
            try
            {
                // Copies the empty schema, so rows added here never change the table returned by
                // NaverMarketOrderSearchDetEmptyTable.
                _dtTable = NaverMarketOrderSearchDetEmptyTable().Copy();

                //// JSON 객체로 변경
                JObject jsonObject = JObject.Parse(_sJson);
                // A response without "data" returns an empty table with the full schema, not null.
                if (jsonObject.SelectToken("data") != null)
                {
                    // ToArray gives indexed access, because each item is compared with the next
                    // one to find where a group ends.
                    JToken[] dataArr = jsonObject.SelectToken("data").ToArray();
                    // Holds the order ID of the next item. It is only filled in while a next item
                    // exists.
                    string _worlOrderID = string.Empty;
                    // Counts the items already folded into the current group before the item that
                    // writes the row. For three items in one order it reaches 2 by the time the
                    // row is written.
                    int _subCnt = 0;

                    // These running totals cover the current group only and are cleared after each
                    // row is written. The row gets the group sum instead of the single item's
                    // value.
                    double T_TotalProductAmount = 0;
                    // Sum of totalPaymentAmount over the group. Two items paying 9000 and 4500
                    // give p_totalPaymentAmount 13500 on the group's single row.
                    double T_totalPaymentAmount = 0;
                    // This is a plain sum of each item's unitPrice and is not multiplied by
                    // quantity. An item with quantity 3 at 5000 adds 5000 here, not 15000, while
                    // its totalProductAmount adds the full line amount.
                    double T_unitPrice = 0;
                    // Option surcharges are summed per item in the same way, also without scaling
                    // by quantity. Items with option prices 0 and 1000 give p_optionPrice 1000.
                    double T_optionPrice = 0;

                    // Quantities are summed across the group, so two items of 1 and 3 give
                    // p_quantity 4.
                    double T_Quantity = 0;

                    // The order discount is summed once per item, not once per order. Two items
                    // that each carry 1000 give o_orderDiscountAmount 2000.
                    double T_OrderDiscountAmount = 0;
                    // Set only on the item that closes the group, from that item's own product
                    // name.
                    string _productName = string.Empty;
                    // Comma-separated list of every productOrderId in the group, for example
                    // "A1,A2,A3". It is written to p_productOrderId in place of a single ID.
                    string _productOrderName = string.Empty;


                    #region 대행에서 배송비 계산

                    // Maps package number to delivery fee. Each package number is stored once, so
                    // items sharing a bundle add its fee one time. For example, two items in
                    // package P with fee 3000 each, plus one item in package Q with fee 2500, give
                    // 5500, not 8500.
                    Dictionary<string, double> dicT_delivery = new Dictionary<string, double>();
                    // Sum of the dictionary values, written to p_deliveryFeeAmount on the group's
                    // row.
                    double T_Delivery = 0;

                    #endregion

                    // Every item adds to the totals. Only the last item of a run writes a row; the
                    // other items hit the continue below.
                    for (int i = 0; i < dataArr.Length; i++)
                    {
                        // The current item. For fields that are not summed, only the values read
                        // from the group's closing item reach the row; the same reads on earlier
                        // items are never used.
                        JToken jsonData = dataArr[i];

                        // Compared with the next item's order ID to decide whether the group goes
                        // on.
                        string _orderId = (string)jsonData.SelectToken("order.orderId");
                        // A missing package number becomes "". Items with an empty package number
                        // never enter the fee dictionary, so they add nothing to the delivery
                        // total.
                        string _packageNumber = jsonData.SelectToken("productOrder.packageNumber")?.ToString() ?? "";

                        

                        // These casts assume the amount fields are present and numeric. A missing
                        // or non-numeric field throws, and the catch block below then ends the
                        // whole parse.
                        T_TotalProductAmount += (double)jsonData.SelectToken("productOrder.totalProductAmount");
                        // Like the product amount above, this adds on every item, including items
                        // that later take the continue. The closing item's row therefore carries
                        // the total of every item folded into the group.
                        T_totalPaymentAmount += (double)jsonData.SelectToken("productOrder.totalPaymentAmount");
                        // Quantity is read as a double and summed as a double, so p_quantity
                        // receives a double even when every item's quantity is a whole number.
                        T_Quantity += (double)jsonData.SelectToken("productOrder.quantity");
                        // The explicit double cast accepts a JSON number and also a numeric
                        // string, which Newtonsoft converts with the invariant culture. Any other
                        // token type, including a JSON null, throws.
                        T_unitPrice += (double)jsonData.SelectToken("productOrder.unitPrice");
                        // The delivery fee further down falls back to 0 through ??, but these six
                        // amount reads have no fallback. In effect totalProductAmount,
                        // totalPaymentAmount, quantity, unitPrice, optionPrice and
                        // orderDiscountAmount are required on every item.
                        T_optionPrice += (double)jsonData.SelectToken("productOrder.optionPrice");
                        // orderDiscountAmount sits in the order section, yet it is read from each
                        // product item and so accumulates per item. The row receives this running
                        // sum only if the closing item also carries the token.
                        T_OrderDiscountAmount += (double)jsonData.SelectToken("order.orderDiscountAmount");
                        // Adds a comma only after the first ID, so the list never starts with a
                        // separator.
                        _productOrderName = _productOrderName + (string.IsNullOrEmpty(_productOrderName) ? string.Empty : ",") + (string)jsonData.SelectToken("productOrder.productOrderId");

                        #region 배송비 대행용

                        // The first fee seen for a package is kept. Later items of the same
                        // package do not overwrite it, even if their fee differs.
                        if (!string.IsNullOrEmpty(_packageNumber) && !dicT_delivery.ContainsKey(_packageNumber))
                        {
                            // A missing deliveryFeeAmount counts as 0 here through the
                            // null-coalescing operator.
                            dicT_delivery[_packageNumber] =
                                (double)(jsonData.SelectToken("productOrder.deliveryFeeAmount") ?? 0);
                        }

                        #endregion

                        // True means the next item belongs to the same group, so no row is written
                        // yet. The name reads the opposite way: it marks "not the end".
                        bool isEnd = false;
                        // The last element never has a next item, so it always closes its group
                        // and writes a row.
                        if (i < dataArr.Length - 1)
                        {
                            // Holds the next item's order ID, which is compared with the current
                            // one below.
                            _worlOrderID = (string)dataArr[i + 1].SelectToken("order.orderId");
                            // The next item's package number, defaulted to "" the same way as the
                            // current one, so two missing numbers count as equal.
                            string _lastPackageNumber = dataArr[i + 1].SelectToken("productOrder.packageNumber")?.ToString() ?? "";

                            // In bundle mode a group also breaks when the package number changes
                            // within one order. One order with two bundles then gives two rows.
                            if (_packGroupYn)
                            {
                                // Both values must match the next item for the group to continue.
                                if (_orderId == _worlOrderID && _packageNumber == _lastPackageNumber)
                                {
                                    // Same order and same package number: the group continues, and
                                    // this item's values stay in the running totals for the next
                                    // item.
                                    isEnd = true;
                                }
                            }
                            else
                            {
                                // In order mode the package number is ignored, and every bundle of
                                // an order falls into one row.
                                if (_orderId == _worlOrderID)
                                {
                                    // Same order: the group continues whatever the package numbers
                                    // are, so packages P and Q of one order fold into one row
                                    // whose fee total covers both.
                                    isEnd = true;
                                }
                            }

                            // Only a continuing group skips ahead here. Otherwise, and always for
                            // the last array element, control falls through to the row-building
                            // code for this item.
                            if (isEnd == true)
                            {
                                // The totals and the fee dictionary keep what this item added. The
                                // closing item writes them and then clears them.
                                _subCnt++;
                                // Goes straight to the next index. For a non-closing item none of
                                // the code below runs, not even the reset at the end of the loop
                                // body.
                                continue;
                            }
                        }

                        // With no earlier items in the group, the plain product name is used.
                        if (_subCnt == 0)
                        {
                            // When productName is missing, the string cast returns null instead of
                            // throwing. The productName section below then skips the column, so
                            // the null is never written to the row.
                            _productName = (string)jsonData.SelectToken("productOrder.productName");
                        }
                        else
                        {
                            // The name comes from the item that closes the group, plus a count of
                            // the other items. With three items the row shows "<last item's name>
                            // 외 2건".
                            _productName = (string)jsonData.SelectToken("productOrder.productName") + " 외 " + _subCnt.ToString() + "건";
                        }


                        // Cleared for every item that reaches this point, so a value from an
                        // earlier group cannot carry over.
                        InPut_YN = false;

                        // Only the key's presence is tested. A "cancel" key whose value is an
                        // empty object or a JSON null still sets the flag, because SelectToken
                        // then returns a token rather than C# null.
                        if (jsonData.SelectToken("cancel") != null) { InPut_YN = true; } //// 취소
                        // A delivery section with no known fields still sets the flag. Each
                        // delivery field is checked on its own further down.
                        if (jsonData.SelectToken("delivery") != null) { InPut_YN = true; } //// 배송
                        // An exchange section sets the flag the same way. Its values are copied
                        // into the e_ columns only later, during row building.
                        if (jsonData.SelectToken("exchange") != null) { InPut_YN = true; } //// 교환
                        // The "order" section was already read above for the order ID. In
                        // practice, any item that got this far sets the flag here.
                        if (jsonData.SelectToken("order") != null) { InPut_YN = true; } //// 주문
                        // productOrder is already guaranteed here: the amount casts above would
                        // have thrown if productOrder.totalProductAmount were missing, so this
                        // check can only confirm the flag.
                        if (jsonData.SelectToken("productOrder") != null) { InPut_YN = true; } //// 상품
                        // return is the last of the six recognised keys. Any other key in the item
                        // is ignored and does not affect whether a row is written.
                        if (jsonData.SelectToken("return") != null) { InPut_YN = true; } //// 반품


                        // A row is written only when at least one known section exists. An item
                        // with none of them still adds to the totals, and those totals are then
                        // cleared below without a row.
                        if (InPut_YN == true)
                        {
                            // Every field not set below stays DBNull. Each section only fills the
                            // columns whose tokens exist.
                            DataRow _dr = _dtTable.NewRow();
                            // The local key columns start as empty strings rather than DBNull, so
                            // an IsNull test on a new row reports them as set.
                            _dr["sale_midx"] = "";
                            _dr["sale_seq"] = "";
                            // ord_midx and ord_seq get the same empty-string default as the sale
                            // pair above, so a new row starts with all four keys alike.
                            _dr["ord_midx"] = "";
                            _dr["ord_seq"] = "";
                            // New rows start as unprocessed on both the sale side and the order
                            // side.
                            _dr["sale_trans"] = "미처리";
                            _dr["order_trans"] = "미처리";
                            // Nothing in this method maps a marketplace product onto the detail_
                            // columns. Every row leaves here with blank detail_pcode, detail_pname
                            // and detail_pnorm.
                            _dr["detail_pcode"] = string.Empty;
                            _dr["detail_pname"] = string.Empty;
                            _dr["detail_pnorm"] = string.Empty;
                            // Numeric local columns start at 0 rather than DBNull.
                            _dr["detail_tax_type"] = 0;
                            // packqty and bowlpackqty start at 0. They are not derived from
                            // p_quantity or from any other response field.
                            _dr["packqty"] = 0;
                            _dr["bowlpackqty"] = 0;


                            #region 네이버 응답 JSON 정의

                            #region (cancel)

                            #region (cancelApprovalDate) 취소승인상세일시

                            // Everything outside the totals comes from the item that closes the
                            // group. For groups of more than one item, these cancel fields show
                            // only that last item's claim.
                            if (jsonData.SelectToken("cancel") != null)
                            {
                                // This field is read only after the cancel section is known to
                                // exist. A section without the date leaves c_cancelApprovalDate as
                                // DBNull instead of throwing.
                                if (jsonData.SelectToken("cancel.cancelApprovalDate") != null)
                                {
                                    // Kept as the raw token text. Unlike cancelCompletedDate
                                    // below, it is not reformatted.
                                    _dr["c_cancelApprovalDate"] = (string)jsonData.SelectToken("cancel.cancelApprovalDate");
                                }

                                #endregion

                                #region (cancelCompletedDate) 취소완료상세일시

                                // A key that is present with a JSON null passes this null check,
                                // because SelectToken returns a null-valued token rather than C#
                                // null. The DateTime cast then throws for that token.
                                if (jsonData.SelectToken("cancel.cancelCompletedDate") != null)
                                {
                                    // The cast to DateTime and the fixed format give "yyyy-MM-dd
                                    // HH:mm:ss" whatever the input offset style. A value that
                                    // cannot convert to DateTime throws, and the catch then ends
                                    // parsing.
                                    _dr["c_cancelCompletedDate"] = string.Format("{0:yyyy-MM-dd HH:mm:ss}", (DateTime)jsonData.SelectToken("cancel.cancelCompletedDate"));
                                }

                                #endregion

                                #region (cancelDetailedReason) 취소상세사유

                                // The detailed reason and the short reason below go into separate
                                // columns and are never combined into one text.
                                if (jsonData.SelectToken("cancel.cancelDetailedReason") != null)
                                {
                                    _dr["c_cancelDetailedReason"] = (string)jsonData.SelectToken("cancel.cancelDetailedReason");
                                }

                                #endregion

                                #region (cancelReason) 취소사유

                                // The reason is copied as it comes in, with no mapping from codes
                                // to display labels in this method.
                                if (jsonData.SelectToken("cancel.cancelReason") != null)
                                {
                                    _dr["c_cancelReason"] = (string)jsonData.SelectToken("cancel.cancelReason");
                                }

                                #endregion

                                #region (claimRequestDate) 클레임요청일

                                // The request date goes through a string cast only. In this
                                // section, only c_cancelCompletedDate is rebuilt with a fixed
                                // DateTime format.
                                if (jsonData.SelectToken("cancel.claimRequestDate") != null)
                                {
                                    _dr["c_claimRequestDate"] = (string)jsonData.SelectToken("cancel.claimRequestDate");
                                }

                                #endregion

                                #region (claimStatus) 클레임상태

                                // c_claimStatus reflects the cancel section, and p_claimStatus
                                // further down reflects productOrder. Both can be set on the same
                                // row, each from its own token.
                                if (jsonData.SelectToken("cancel.claimStatus") != null)
                                {
                                    _dr["c_claimStatus"] = (string)jsonData.SelectToken("cancel.claimStatus");
                                }

                                #endregion

                                #region (refundExpectedDate) 환불예상일

                                // The refund expectation is copied through a string cast without
                                // the fixed-format reformatting applied to c_cancelCompletedDate.
                                if (jsonData.SelectToken("cancel.refundExpectedDate") != null)
                                {
                                    _dr["c_refundExpectedDate"] = (string)jsonData.SelectToken("cancel.refundExpectedDate");
                                }

                                #endregion

                                #region (refundStandbyReason) 환불보류사유

                                // The refund standby reason and the standby status below are
                                // separate copies. Either one can be present without the other,
                                // and the row then shows only one.
                                if (jsonData.SelectToken("cancel.refundStandbyReason") != null)
                                {
                                    _dr["c_refundStandbyReason"] = (string)jsonData.SelectToken("cancel.refundStandbyReason");
                                }

                                #endregion

                                #region (refundStandbyStatus) 환불보류상태

                                // As with every cancel field, the status comes from the group's
                                // closing item, even when an earlier item of the same group
                                // carried a different claim.
                                if (jsonData.SelectToken("cancel.refundStandbyStatus") != null)
                                {
                                    _dr["c_refundStandbyStatus"] = (string)jsonData.SelectToken("cancel.refundStandbyStatus");
                                }

                                #endregion

                                #region (requestChannel) 요청채널

                                // Each claim section has its own requestChannel. This one goes to
                                // c_requestChannel, and the exchange and return copies go to e_
                                // and r_ columns, so one row can hold up to three channels.
                                if (jsonData.SelectToken("cancel.requestChannel") != null)
                                {
                                    _dr["c_requestChannel"] = (string)jsonData.SelectToken("cancel.requestChannel");
                                }

                                #endregion
                            }
                            #endregion

                            #region (delivery)

                            #region (deliveredDate) 배송완료확인일시

                            // Delivery data comes only from the group's last item.
                            if (jsonData.SelectToken("delivery") != null)
                            {
                                // If the delivery section exists but has no deliveredDate,
                                // d_deliveredDate stays DBNull instead of receiving an empty
                                // string.
                                if (jsonData.SelectToken("delivery.deliveredDate") != null)
                                {
                                    // Formatted to the second, like the other full timestamps.
                                    _dr["d_deliveredDate"] = string.Format("{0:yyyy-MM-dd HH:mm:ss}", (DateTime)jsonData.SelectToken("delivery.deliveredDate"));
                                }

                                #endregion

                                #region (deliveryCompany) 택배사

                                // The carrier value is copied as text, with no lookup that turns
                                // it into a local carrier code.
                                if (jsonData.SelectToken("delivery.deliveryCompany") != null)
                                {
                                    _dr["d_deliveryCompany"] = (string)jsonData.SelectToken("delivery.deliveryCompany");
                                }

                                #endregion

                                #region (deliveryMethod) 배송방법

                                // The delivery method is the closing item's. Items of one group
                                // that use different methods still show a single method on the
                                // row.
                                if (jsonData.SelectToken("delivery.deliveryMethod") != null)
                                {
                                    _dr["d_deliveryMethod"] = (string)jsonData.SelectToken("delivery.deliveryMethod");
                                }

                                #endregion

                                #region (deliveryStatus) 배송상태

                                // The delivery status is copied as text and is independent of
                                // p_productOrderStatus, which comes from the productOrder section.
                                if (jsonData.SelectToken("delivery.deliveryStatus") != null)
                                {
                                    _dr["d_deliveryStatus"] = (string)jsonData.SelectToken("delivery.deliveryStatus");
                                }

                                #endregion

                                #region (isWrongTrackingNumber) 오배송 송장번호 등록여부

                                // Stored in the row as a bool, unlike
                                // o_isDeliveryMemoParticularInput, which goes in through a string
                                // cast.
                                if (jsonData.SelectToken("delivery.isWrongTrackingNumber") != null)
                                {
                                    // The bool cast throws if the token is not a boolean, and the
                                    // catch then ends parsing.
                                    _dr["d_isWrongTrackingNumber"] = (bool)jsonData.SelectToken("delivery.isWrongTrackingNumber");
                                }

                                #endregion

                                #region (pickupDate) 방문수령일

                                if (jsonData.SelectToken("delivery.pickupDate") != null)
                                {
                                    // Only the date part is kept. Any time of day is dropped.
                                    _dr["d_pickupDate"] = string.Format("{0:yyyy-MM-dd}", (DateTime)jsonData.SelectToken("delivery.pickupDate"));
                                }

                                #endregion

                                #region (sendDate) 발송일시

                                if (jsonData.SelectToken("delivery.sendDate") != null)
                                {
                                    // Only the date part is kept, the same as pickupDate.
                                    _dr["d_sendDate"] = string.Format("{0:yyyy-MM-dd}", (DateTime)jsonData.SelectToken("delivery.sendDate"));
                                }

                                #endregion

                                #region (trackingNumber) 송장번호

                                // The tracking number goes through a string cast, so a JSON string
                                // keeps any leading zeros. A JSON number would become its
                                // invariant-culture text instead.
                                if (jsonData.SelectToken("delivery.trackingNumber") != null)
                                {
                                    _dr["d_trackingNumber"] = (string)jsonData.SelectToken("delivery.trackingNumber");
                                }

                                #endregion

                                #region (wrongTrackingNumberRegisteredDate) 송장번호 입력일시

                                if (jsonData.SelectToken("delivery.wrongTrackingNumberRegisteredDate") != null)
                                {
                                    // Stored as raw text without date formatting.
                                    _dr["d_wrongTrackingNumberRegisteredDate"] = (string)jsonData.SelectToken("delivery.wrongTrackingNumberRegisteredDate");
                                }

                                #endregion

                                #region (wrongTrackingNumberType) 오배송 송장번호 유형

                                // This type, d_isWrongTrackingNumber and
                                // d_wrongTrackingNumberRegisteredDate each have their own presence
                                // check, so any of the three can be filled without the others.
                                if (jsonData.SelectToken("delivery.wrongTrackingNumberType") != null)
                                {
                                    _dr["d_wrongTrackingNumberType"] = (string)jsonData.SelectToken("delivery.wrongTrackingNumberType");
                                }

                                #endregion
                            }
                            #endregion

                            #region (exchange)

                            #region (claimDeliveryFeeDemandAmount) 교환배송비금액

                            // The exchange amounts below are this item's own values. Unlike the
                            // product totals, they are not summed across the group.
                            if (jsonData.SelectToken("exchange") != null)
                            {
                                if (jsonData.SelectToken("exchange.claimDeliveryFeeDemandAmount") != null)
                                {
                                    // The double cast throws on non-numeric content, which ends
                                    // parsing through the catch.
                                    _dr["e_claimDeliveryFeeDemandAmount"] = (double)jsonData.SelectToken("exchange.claimDeliveryFeeDemandAmount");
                                }

                                #endregion

                                #region (claimDeliveryFeePayMeans) 교환배송비결제수단

                                // The pay means and the pay method below are separate columns for
                                // the exchange delivery fee. Both are copied as text only when
                                // their tokens exist.
                                if (jsonData.SelectToken("exchange.claimDeliveryFeePayMeans") != null)
                                {
                                    _dr["e_claimDeliveryFeePayMeans"] = (string)jsonData.SelectToken("exchange.claimDeliveryFeePayMeans");
                                }

                                #endregion

                                #region (claimDeliveryFeePayMethod) 교환배송비결제방법

                                // Copied from the closing item, like every exchange field. An
                                // exchange on an earlier item of the group never reaches the row.
                                if (jsonData.SelectToken("exchange.claimDeliveryFeePayMethod") != null)
                                {
                                    _dr["e_claimDeliveryFeePayMethod"] = (string)jsonData.SelectToken("exchange.claimDeliveryFeePayMethod");
                                }

                                #endregion

                                #region (claimRequestDate) 클레임요청일

                                // The exchange request date is kept through a string cast and is
                                // not reformatted by this method.
                                if (jsonData.SelectToken("exchange.claimRequestDate") != null)
                                {
                                    _dr["e_claimRequestDate"] = (string)jsonData.SelectToken("exchange.claimRequestDate");
                                }

                                #endregion

                                #region (claimStatus) 클레임상태

                                // e_claimStatus is filled independently of c_claimStatus and
                                // r_claimStatus, so a row can show the statuses of several claim
                                // kinds side by side.
                                if (jsonData.SelectToken("exchange.claimStatus") != null)
                                {
                                    _dr["e_claimStatus"] = (string)jsonData.SelectToken("exchange.claimStatus");
                                }

                                #endregion

                                #region (collectAddress) 수거지 주소

                                #region (addressType) 주소유형

                                // The collection-address fields are copied one by one into columns
                                // prefixed e_col_.
                                if (jsonData.SelectToken("exchange.collectAddress.addressType") != null)
                                {
                                    // The address type is copied first. The remaining
                                    // collection-address fields follow, each guarded on its own
                                    // token, so a partial address fills only some e_col_ columns.
                                    _dr["e_col_addressType"] = (string)jsonData.SelectToken("exchange.collectAddress.addressType");
                                }

                                #endregion

                                #region (baseAddress) 기본주소

                                if (jsonData.SelectToken("exchange.collectAddress.baseAddress") != null)
                                {
                                    // The base address and the detailed address further down are
                                    // stored separately and are not joined into one line.
                                    _dr["e_col_baseAddress"] = (string)jsonData.SelectToken("exchange.collectAddress.baseAddress");
                                }

                                #endregion

                                #region (city) 구/군/시 상세 주소 정보

                                if (jsonData.SelectToken("exchange.collectAddress.city") != null)
                                {
                                    // The city is copied when present. Most addresses can leave it
                                    // out, and the column then stays DBNull.
                                    _dr["e_col_city"] = (string)jsonData.SelectToken("exchange.collectAddress.city");
                                }

                                #endregion

                                #region (country) 도시 상세 주소 정보 (우선 US 밖에 없음)

                                if (jsonData.SelectToken("exchange.collectAddress.country") != null)
                                {
                                    // The country is copied as text, with no default applied when
                                    // the token is missing.
                                    _dr["e_col_country"] = (string)jsonData.SelectToken("exchange.collectAddress.country");
                                }

                                #endregion

                                #region (detailedAddress) 상세주소

                                if (jsonData.SelectToken("exchange.collectAddress.detailedAddress") != null)
                                {
                                    // The detailed address line is kept apart from
                                    // e_col_baseAddress.
                                    _dr["e_col_detailedAddress"] = (string)jsonData.SelectToken("exchange.collectAddress.detailedAddress");
                                }

                                #endregion

                                #region (name) 이름

                                if (jsonData.SelectToken("exchange.collectAddress.name") != null)
                                {
                                    // The name of the collection contact, copied as text.
                                    _dr["e_col_name"] = (string)jsonData.SelectToken("exchange.collectAddress.name");
                                }

                                #endregion

                                #region (state) 주 상세 주소 정보 (현재 구현되지 않았음)

                                if (jsonData.SelectToken("exchange.collectAddress.state") != null)
                                {
                                    // The state is copied if sent. When it is absent, e_col_state
                                    // stays DBNull.
                                    _dr["e_col_state"] = (string)jsonData.SelectToken("exchange.collectAddress.state");
                                }

                                #endregion

                                #region (tel1) 전화번호1 (ARS연결을 시도하여 실패 시 Call back처리가 되면 회사번호이고 성공 시 개인번호가 리턴됨)

                                if (jsonData.SelectToken("exchange.collectAddress.tel1") != null)
                                {
                                    // tel1 and tel2 each go into their own column. This method
                                    // never decides which of the two is a personal number and
                                    // which is a business number.
                                    _dr["e_col_tel1"] = (string)jsonData.SelectToken("exchange.collectAddress.tel1");
                                }

                                #endregion

                                #region (tel2) 전화번호2 (ARS연결을 시도하여 실패 시 Call back처리가 되면 개인번호이고 성공 시 회사번호가 리턴됨)

                                if (jsonData.SelectToken("exchange.collectAddress.tel2") != null)
                                {
                                    // tel2 is independent of tel1, and either can be missing.
                                    _dr["e_col_tel2"] = (string)jsonData.SelectToken("exchange.collectAddress.tel2");
                                }

                                #endregion

                                #region (zipCode) 고객 우편번호

                                if (jsonData.SelectToken("exchange.collectAddress.zipCode") != null)
                                {
                                    // The zip code goes through a string cast, so a code sent as a
                                    // JSON string keeps its leading zeros.
                                    _dr["e_col_zipCode"] = (string)jsonData.SelectToken("exchange.collectAddress.zipCode");
                                }

                                #endregion

                                #region (isRoadNameAddress) 도로명 주소 여부

                                if (jsonData.SelectToken("exchange.collectAddress.isRoadNameAddress") != null)
                                {
                                    // The bool cast throws on a non-boolean token.
                                    _dr["e_col_isRoadNameAddress"] = (bool)jsonData.SelectToken("exchange.collectAddress.isRoadNameAddress");
                                }

                                #endregion

                                #endregion

                                #region (collectCompletedDate) 수거완료일시

                                if (jsonData.SelectToken("exchange.collectCompletedDate") != null)
                                {
                                    // The collection completion time is kept through a string
                                    // cast. Unlike the delivery timestamps, it gets no fixed
                                    // format.
                                    _dr["e_collectCompletedDate"] = (string)jsonData.SelectToken("exchange.collectCompletedDate");
                                }

                                #endregion

                                #region (collectDeliveryCompany) 수거배송업체

                                if (jsonData.SelectToken("exchange.collectDeliveryCompany") != null)
                                {
                                    // The collection carrier is copied as text, separately from
                                    // the re-delivery carrier below.
                                    _dr["e_collectDeliveryCompany"] = (string)jsonData.SelectToken("exchange.collectDeliveryCompany");
                                }

                                #endregion

                                #region (collectDeliveryMethod) 수거배송방법

                                if (jsonData.SelectToken("exchange.collectDeliveryMethod") != null)
                                {
                                    // The collection method is taken only from the closing item's
                                    // exchange section.
                                    _dr["e_collectDeliveryMethod"] = (string)jsonData.SelectToken("exchange.collectDeliveryMethod");
                                }

                                #endregion

                                #region (collectStatus) 수거상태

                                if (jsonData.SelectToken("exchange.collectStatus") != null)
                                {
                                    // The collection status is copied as text and is not compared
                                    // with e_claimStatus.
                                    _dr["e_collectStatus"] = (string)jsonData.SelectToken("exchange.collectStatus");
                                }

                                #endregion

                                #region (collectTrackingNumber) 수거송장번호

                                if (jsonData.SelectToken("exchange.collectTrackingNumber") != null)
                                {
                                    // The collection tracking number is kept as text, like
                                    // d_trackingNumber, but in its own column.
                                    _dr["e_collectTrackingNumber"] = (string)jsonData.SelectToken("exchange.collectTrackingNumber");
                                }

                                #endregion

                                #region (etcFeeDemandAmount) 기타처리비용금액

                                if (jsonData.SelectToken("exchange.etcFeeDemandAmount") != null)
                                {
                                    // A double cast, so this extra-fee amount must be numeric. It
                                    // is the closing item's value and is not summed over the
                                    // group.
                                    _dr["e_etcFeeDemandAmount"] = (double)jsonData.SelectToken("exchange.etcFeeDemandAmount");
                                }

                                #endregion

                                #region (etcFeePayMeans) 기타처리비용결제수단

                                if (jsonData.SelectToken("exchange.etcFeePayMeans") != null)
                                {
                                    // Pay means and pay method for the extra fee are stored in two
                                    // columns. Neither is used to compute anything here.
                                    _dr["e_etcFeePayMeans"] = (string)jsonData.SelectToken("exchange.etcFeePayMeans");
                                }

                                #endregion

                                #region (etcFeePayMethod) 기타처리비용결제방법

                                if (jsonData.SelectToken("exchange.etcFeePayMethod") != null)
                                {
                                    // Copied only when present. A missing token leaves the column
                                    // DBNull instead of an empty string.
                                    _dr["e_etcFeePayMethod"] = (string)jsonData.SelectToken("exchange.etcFeePayMethod");
                                }

                                #endregion

                                #region (exchangeDetailedReason) 교환상세사유

                                if (jsonData.SelectToken("exchange.exchangeDetailedReason") != null)
                                {
                                    // The detailed exchange reason is stored apart from the short
                                    // reason below.
                                    _dr["e_exchangeDetailedReason"] = (string)jsonData.SelectToken("exchange.exchangeDetailedReason");
                                }

                                #endregion

                                #region (exchangeReason) 교환사유

                                if (jsonData.SelectToken("exchange.exchangeReason") != null)
                                {
                                    // The short exchange reason is copied as text without mapping
                                    // to a label.
                                    _dr["e_exchangeReason"] = (string)jsonData.SelectToken("exchange.exchangeReason");
                                }

                                #endregion

                                #region (holdbackDetailedReason) 철회보류상세사유
                                if (jsonData.SelectToken("exchange.holdbackDetailedReason") != null)
                                {
                                    // The holdback fields for the exchange are copied one by one.
                                    // Any of them can appear without the rest.
                                    _dr["e_holdbackDetailedReason"] = (string)jsonData.SelectToken("exchange.holdbackDetailedReason");
                                }

                                #endregion

                                #region (holdbackReason) 철회보류사유

                                if (jsonData.SelectToken("exchange.holdbackReason") != null)
                                {
                                    // The holdback reason is the closing item's, so a holdback on
                                    // an earlier item of the group does not show.
                                    _dr["e_holdbackReason"] = (string)jsonData.SelectToken("exchange.holdbackReason");
                                }

                                #endregion

                                #region (holdbackStatus) 철회보류상태

                                if (jsonData.SelectToken("exchange.holdbackStatus") != null)
                                {
                                    // The holdback status is stored as text, next to
                                    // e_holdbackReason and e_holdbackDetailedReason.
                                    _dr["e_holdbackStatus"] = (string)jsonData.SelectToken("exchange.holdbackStatus");
                                }

                                #endregion

                                #region (reDeliveryMethod) 재배송배송방법

                                if (jsonData.SelectToken("exchange.reDeliveryMethod") != null)
                                {
                                    // The re-delivery method, status, company and tracking number
                                    // are each guarded separately, so an exchange that has not
                                    // been re-sent leaves all four DBNull.
                                    _dr["e_reDeliveryMethod"] = (string)jsonData.SelectToken("exchange.reDeliveryMethod");
                                }

                                #endregion

                                #region (reDeliveryStatus) 재배송배송상태

                                if (jsonData.SelectToken("exchange.reDeliveryStatus") != null)
                                {
                                    // The re-delivery status is copied as text.
                                    _dr["e_reDeliveryStatus"] = (string)jsonData.SelectToken("exchange.reDeliveryStatus");
                                }

                                #endregion

                                #region (reDeliveryCompany) 재배송업체

                                if (jsonData.SelectToken("exchange.reDeliveryCompany") != null)
                                {
                                    // The re-delivery carrier is kept apart from
                                    // e_collectDeliveryCompany, which covers the collection leg.
                                    _dr["e_reDeliveryCompany"] = (string)jsonData.SelectToken("exchange.reDeliveryCompany");
                                }

                                #endregion

                                #region (reDeliveryTrackingNumber) 재배송송장번호

                                if (jsonData.SelectToken("exchange.reDeliveryTrackingNumber") != null)
                                {
                                    // The re-delivery tracking number goes through a string cast,
                                    // keeping a string-typed number's leading zeros.
                                    _dr["e_reDeliveryTrackingNumber"] = (string)jsonData.SelectToken("exchange.reDeliveryTrackingNumber");
                                }

                                #endregion

                                #region (requestChannel) 요청채널

                                if (jsonData.SelectToken("exchange.requestChannel") != null)
                                {
                                    // The exchange copy of requestChannel goes to
                                    // e_requestChannel. It never overwrites c_requestChannel.
                                    _dr["e_requestChannel"] = (string)jsonData.SelectToken("exchange.requestChannel");
                                }

                                #endregion

                                #region (returnReceiveAddress) 반품수령지 주소

                                #region (addressType) 주소유형

                                // The return-receive address for an exchange goes into columns
                                // prefixed e_return_, kept apart from the return section's r_r_
                                // columns.
                                if (jsonData.SelectToken("exchange.returnReceiveAddress.addressType") != null)
                                {
                                    // The address type is copied first. The return-receive fields
                                    // then follow the same pattern as the collection address, but
                                    // under the e_return_ prefix.
                                    _dr["e_return_addressType"] = (string)jsonData.SelectToken("exchange.returnReceiveAddress.addressType");
                                }

                                #endregion

                                #region (baseAddress) 기본주소

                                if (jsonData.SelectToken("exchange.returnReceiveAddress.baseAddress") != null)
                                {
                                    // The base address of the place that receives the returned
                                    // goods, stored apart from e_return_detailedAddress.
                                    _dr["e_return_baseAddress"] = (string)jsonData.SelectToken("exchange.returnReceiveAddress.baseAddress");
                                }

                                #endregion

                                #region (city) 구/군/시 상세 주소 정보

                                if (jsonData.SelectToken("exchange.returnReceiveAddress.city") != null)
                                {
                                    // The city is copied only when the token exists.
                                    _dr["e_return_city"] = (string)jsonData.SelectToken("exchange.returnReceiveAddress.city");
                                }

                                #endregion

                                #region (country) 도시 상세 주소 정보 (우선 US 밖에 없음)

                                if (jsonData.SelectToken("exchange.returnReceiveAddress.country") != null)
                                {
                                    // The country is copied as text, with no default when it is
                                    // absent.
                                    _dr["e_return_country"] = (string)jsonData.SelectToken("exchange.returnReceiveAddress.country");
                                }

                                #endregion

                                #region (detailedAddress) 상세주소

                                if (jsonData.SelectToken("exchange.returnReceiveAddress.detailedAddress") != null)
                                {
                                    // The detailed line of the receiving address.
                                    _dr["e_return_detailedAddress"] = (string)jsonData.SelectToken("exchange.returnReceiveAddress.detailedAddress");
                                }

                                #endregion

                                #region (name) 이름

                                if (jsonData.SelectToken("exchange.returnReceiveAddress.name") != null)
                                {
                                    // The name for the receiving address, copied as text.
                                    _dr["e_return_name"] = (string)jsonData.SelectToken("exchange.returnReceiveAddress.name");
                                }

                                #endregion

                                #region (state) 주 상세 주소 정보 (현재 구현되지 않았음)

                                if (jsonData.SelectToken("exchange.returnReceiveAddress.state") != null)
                                {
                                    // The state is copied when sent and otherwise stays DBNull.
                                    _dr["e_return_state"] = (string)jsonData.SelectToken("exchange.returnReceiveAddress.state");
                                }

                                #endregion

                                #region (tel1) 전화번호1 (ARS연결을 시도하여 실패 시 Call back처리가 되면 회사번호이고 성공 시 개인번호가 리턴됨)

                                if (jsonData.SelectToken("exchange.returnReceiveAddress.tel1") != null)
                                {
                                    // tel1 of the receiving address goes to its own column,
                                    // separate from the collection address's e_col_tel1.
                                    _dr["e_return_tel1"] = (string)jsonData.SelectToken("exchange.returnReceiveAddress.tel1");
                                }

                                #endregion

                                #region (tel2) 전화번호2 (ARS연결을 시도하여 실패 시 Call back처리가 되면 개인번호이고 성공 시 회사번호가 리턴됨)

                                if (jsonData.SelectToken("exchange.returnReceiveAddress.tel2") != null)
                                {
                                    // tel2 of the receiving address, independent of tel1.
                                    _dr["e_return_tel2"] = (string)jsonData.SelectToken("exchange.returnReceiveAddress.tel2");
                                }

                                #endregion

                                #region (zipCode) 고객 우편번호

                                if (jsonData.SelectToken("exchange.returnReceiveAddress.zipCode") != null)
                                {
                                    // The receiving zip code goes through a string cast.
                                    _dr["e_return_zipCode"] = (string)jsonData.SelectToken("exchange.returnReceiveAddress.zipCode");
                                }

                                #endregion

                                #region (isRoadNameAddress) 도로명 주소 여부

                                if (jsonData.SelectToken("exchange.returnReceiveAddress.isRoadNameAddress") != null)
                                {
                                    // A bool cast, the same as e_col_isRoadNameAddress above. A
                                    // value that the cast cannot turn into a boolean throws and
                                    // ends the parse.
                                    _dr["e_return_isRoadNameAddress"] = (bool)jsonData.SelectToken("exchange.returnReceiveAddress.isRoadNameAddress");
                                }

                                #endregion

                                #endregion

                                #region (holdbackConfigDate) 보류설정일시

                                if (jsonData.SelectToken("exchange.holdbackConfigDate") != null)
                                {
                                    // The holdback set time is stored through a string cast
                                    // without reformatting.
                                    _dr["e_holdbackConfigDate"] = (string)jsonData.SelectToken("exchange.holdbackConfigDate");
                                }

                                #endregion

                                #region (holdbackConfigurer) 보류설정처리자

                                if (jsonData.SelectToken("exchange.holdbackConfigurer") != null)
                                {
                                    // The value that identifies who set the holdback is copied as
                                    // text.
                                    _dr["e_holdbackConfigurer"] = (string)jsonData.SelectToken("exchange.holdbackConfigurer");
                                }

                                #endregion

                                #region (holdbackReleaseDate) 보류해제일시

                                if (jsonData.SelectToken("exchange.holdbackReleaseDate") != null)
                                {
                                    // The holdback release time is kept through a string cast,
                                    // like the set time.
                                    _dr["e_holdbackReleaseDate"] = (string)jsonData.SelectToken("exchange.holdbackReleaseDate");
                                }

                                #endregion

                                #region (holdbackReleaser) 보류해제처리자

                                if (jsonData.SelectToken("exchange.holdbackReleaser") != null)
                                {
                                    // The releaser is copied as text next to the configurer.
                                    _dr["e_holdbackReleaser"] = (string)jsonData.SelectToken("exchange.holdbackReleaser");
                                }

                                #endregion

                                #region (claimDeliveryFeeProductOrderIds) 교환배송비 주문상품번호 목록

                                if (jsonData.SelectToken("exchange.claimDeliveryFeeProductOrderIds") != null)
                                {
                                    // Cast to string. This works for a scalar token. A non-scalar
                                    // token, such as an array, makes the cast throw, and the catch
                                    // then ends parsing.
                                    _dr["e_claimDeliveryFeeProductOrderIds"] = (string)jsonData.SelectToken("exchange.claimDeliveryFeeProductOrderIds");
                                }

                                #endregion

                                #region (reDeliveryOperationDate) 재배송 작업일시

                                if (jsonData.SelectToken("exchange.reDeliveryOperationDate") != null)
                                {
                                    // The re-delivery operation time is stored through a string
                                    // cast, without the fixed format used for delivery dates.
                                    _dr["e_reDeliveryOperationDate"] = (string)jsonData.SelectToken("exchange.reDeliveryOperationDate");
                                }

                                #endregion

                                #region (claimDeliveryFeeDiscountAmount) 교환배송비 할인 금액

                                if (jsonData.SelectToken("exchange.claimDeliveryFeeDiscountAmount") != null)
                                {
                                    // The discount on the exchange delivery fee is a double from
                                    // the closing item and is not summed.
                                    _dr["e_claimDeliveryFeeDiscountAmount"] = (double)jsonData.SelectToken("exchange.claimDeliveryFeeDiscountAmount");
                                }

                                #endregion

                                #region (remoteAreaCostChargeAmount) 원격지역 추가비용 청구 금액

                                if (jsonData.SelectToken("exchange.remoteAreaCostChargeAmount") != null)
                                {
                                    // The remote-area charge is a double, read only when present.
                                    _dr["e_remoteAreaCostChargeAmount"] = (double)jsonData.SelectToken("exchange.remoteAreaCostChargeAmount");
                                }
                                #endregion
                            }
                            #endregion

                            #region (order)

                            #region (chargeAmountPaymentAmount) 차감금 결제 금액

                            // Order-level payment amounts come from the last item and are not
                            // summed.
                            if (jsonData.SelectToken("order") != null)
                            {
                                if (jsonData.SelectToken("order.chargeAmountPaymentAmount") != null)
                                {
                                    // Each payment-source amount in this section is copied from
                                    // the closing item rather than summed, unlike the productOrder
                                    // amounts.
                                    _dr["o_chargeAmountPaymentAmount"] = (double)jsonData.SelectToken("order.chargeAmountPaymentAmount");
                                }

                                #endregion

                                #region (checkoutAccumulationPaymentAmount) 적립금 결제 금액

                                if (jsonData.SelectToken("order.checkoutAccumulationPaymentAmount") != null)
                                {
                                    // A double cast, so a non-numeric value throws and ends the
                                    // parse.
                                    _dr["o_checkoutAccumulationPaymentAmount"] = (double)jsonData.SelectToken("order.checkoutAccumulationPaymentAmount");
                                }

                                #endregion

                                #region (generalPaymentAmount) 일반 결제 금액

                                if (jsonData.SelectToken("order.generalPaymentAmount") != null)
                                {
                                    // Copied as the closing item's value. For one order, every
                                    // item would normally carry the same order-level amount.
                                    _dr["o_generalPaymentAmount"] = (double)jsonData.SelectToken("order.generalPaymentAmount");
                                }

                                #endregion

                                #region (naverMileagePaymentAmount) 네이버 마일리지 결제 금액

                                if (jsonData.SelectToken("order.naverMileagePaymentAmount") != null)
                                {
                                    // Another order-level payment amount, copied only when
                                    // present.
                                    _dr["o_naverMileagePaymentAmount"] = (double)jsonData.SelectToken("order.naverMileagePaymentAmount");
                                }

                                #endregion

                                #region (orderDate) 주문일시

                                if (jsonData.SelectToken("order.orderDate") != null)
                                {
                                    // Formatted to the second. A value that cannot convert to
                                    // DateTime throws.
                                    _dr["o_orderDate"] = string.Format("{0:yyyy-MM-dd HH:mm:ss}", (DateTime)jsonData.SelectToken("order.orderDate"));
                                }

                                #endregion

                                #region (orderDiscountAmount) 판매자부담 할인혜택 금액

                                // The presence check uses this item's token, but the value written
                                // is the group-wide sum from the loop above.
                                if (jsonData.SelectToken("order.orderDiscountAmount") != null)
                                {
                                    // For a group of two items with 1000 each, this writes 2000.
                                    _dr["o_orderDiscountAmount"] = T_OrderDiscountAmount;
                                }

                                #endregion

                                #region (orderId) 주문번호

                                if (jsonData.SelectToken("order.orderId") != null)
                                {
                                    // The order ID is the same for every item of a group, so
                                    // taking it from the last item loses nothing.
                                    _dr["o_orderId"] = (string)jsonData.SelectToken("order.orderId");
                                }

                                #endregion

                                #region (ordererId) 구매자ID

                                if (jsonData.SelectToken("order.ordererId") != null)
                                {
                                    // The orderer ID is copied from the closing item, and the
                                    // group's items share one orderId.
                                    _dr["o_ordererId"] = (string)jsonData.SelectToken("order.ordererId");
                                }

                                #endregion

                                #region (ordererName) 주문자이름

                                if (jsonData.SelectToken("order.ordererName") != null)
                                {
                                    // The orderer's name is copied as text.
                                    _dr["o_ordererName"] = (string)jsonData.SelectToken("order.ordererName");
                                }

                                #endregion

                                #region (ordererTel) 주문자전화번호

                                if (jsonData.SelectToken("order.ordererTel") != null)
                                {
                                    // The orderer's phone number is kept as text, so its
                                    // formatting stays as sent.
                                    _dr["o_ordererTel"] = (string)jsonData.SelectToken("order.ordererTel");
                                }

                                #endregion

                                #region (paymentDate) 결제일시

                                if (jsonData.SelectToken("order.paymentDate") != null)
                                {
                                    // Formatted to the second, the same as orderDate.
                                    _dr["o_paymentDate"] = string.Format("{0:yyyy-MM-dd HH:mm:ss}", (DateTime)jsonData.SelectToken("order.paymentDate"));
                                }

                                #endregion

                                #region (paymentDueDate) 무통장 입금 만료일시

                                if (jsonData.SelectToken("order.paymentDueDate") != null)
                                {
                                    // The payment due time is kept through a string cast and is
                                    // not formatted like o_paymentDate.
                                    _dr["o_paymentDueDate"] = (string)jsonData.SelectToken("order.paymentDueDate");
                                }

                                #endregion

                                #region (paymentMeans) 결제수단

                                if (jsonData.SelectToken("order.paymentMeans") != null)
                                {
                                    // The payment means is copied as text and is not mapped to a
                                    // local code.
                                    _dr["o_paymentMeans"] = (string)jsonData.SelectToken("order.paymentMeans");
                                }

                                #endregion

                                #region (isDeliveryMemoParticularInput) 배송요청 메시지 직접 입력 여부

                                if (jsonData.SelectToken("order.isDeliveryMemoParticularInput") != null)
                                {
                                    // Read as a string even if the token is a JSON boolean.
                                    // Newtonsoft turns a boolean value into "True" or "False".
                                    _dr["o_isDeliveryMemoParticularInput"] = (string)jsonData.SelectToken("order.isDeliveryMemoParticularInput");
                                }

                                #endregion

                                #region (payLocationType) 주문 생성 위치 유형

                                if (jsonData.SelectToken("order.payLocationType") != null)
                                {
                                    // The location type is copied as text only when present.
                                    _dr["o_payLocationType"] = (string)jsonData.SelectToken("order.payLocationType");
                                }

                                #endregion

                                #region (ordererNo) 구매자 번호

                                if (jsonData.SelectToken("order.ordererNo") != null)
                                {
                                    // The orderer number goes through a string cast, so a JSON
                                    // number becomes its invariant-culture text.
                                    _dr["o_ordererNo"] = (string)jsonData.SelectToken("order.ordererNo");
                                }

                                #endregion

                                #region (payLaterPaymentAmount) 스토어찜 결제 금액

                                if (jsonData.SelectToken("order.payLaterPaymentAmount") != null)
                                {
                                    // One more order-level payment amount, copied from the closing
                                    // item without summing.
                                    _dr["o_payLaterPaymentAmount"] = (double)jsonData.SelectToken("order.payLaterPaymentAmount");
                                }

                                #endregion
                            }
                            #endregion

                            #region (productOrder)

                            #region (claimStatus) 클레임상태

                            // Most productOrder fields below are the last item's. The exceptions
                            // are optionPrice, productName, productOrderId, quantity,
                            // totalPaymentAmount, totalProductAmount and unitPrice, which hold
                            // group values.
                            if (jsonData.SelectToken("productOrder") != null)
                            {
                                // The productOrder view of the claim status. It can be set even
                                // when no cancel, exchange or return section is present, and then
                                // it is the only claim status on the row.
                                if (jsonData.SelectToken("productOrder.claimStatus") != null)
                                {
                                    _dr["p_claimStatus"] = (string)jsonData.SelectToken("productOrder.claimStatus");
                                }

                                #endregion

                                #region (claimType) 클레임유형

                                // The claim type is copied as text. This method fills every claim
                                // section that is present, whatever claimType says.
                                if (jsonData.SelectToken("productOrder.claimType") != null)
                                {
                                    _dr["p_claimType"] = (string)jsonData.SelectToken("productOrder.claimType");
                                }

                                #endregion

                                #region (decisionDate) 구매확정일

                                if (jsonData.SelectToken("productOrder.decisionDate") != null)
                                {
                                    // Only the date part is kept.
                                    _dr["p_decisionDate"] = string.Format("{0:yyyy-MM-dd}", (DateTime)jsonData.SelectToken("productOrder.decisionDate"));
                                }

                                #endregion

                                #region (delayedDispatchDetailedReason) 발송지연상세사유

                                // The detailed dispatch-delay reason is kept apart from the short
                                // reason below.
                                if (jsonData.SelectToken("productOrder.delayedDispatchDetailedReason") != null)
                                {
                                    _dr["p_delayedDispatchDetailedReason"] = (string)jsonData.SelectToken("productOrder.delayedDispatchDetailedReason");
                                }

                                #endregion

                                #region (delayedDispatchReason) 발송지연사유

                                if (jsonData.SelectToken("productOrder.delayedDispatchReason") != null)
                                {
                                    // The short dispatch-delay reason is copied as text.
                                    _dr["p_delayedDispatchReason"] = (string)jsonData.SelectToken("productOrder.delayedDispatchReason");
                                }

                                #endregion

                                #region (deliveryDiscountAmount) 배송비 할인 금액

                                if (jsonData.SelectToken("productOrder.deliveryDiscountAmount") != null)
                                {
                                    // This per-item delivery discount is not summed and is not
                                    // adjusted to the package fee total written to
                                    // p_deliveryFeeAmount at the end.
                                    _dr["p_deliveryDiscountAmount"] = (double)jsonData.SelectToken("productOrder.deliveryDiscountAmount");
                                }

                                #endregion

                                #region (deliveryFeeAmount) 배송비

                                if (jsonData.SelectToken("productOrder.deliveryFeeAmount") != null)
                                {
                                    // This per-item fee is overwritten after this section by the
                                    // bundle total from the fee dictionary.
                                    _dr["p_deliveryFeeAmount"] = (double)jsonData.SelectToken("productOrder.deliveryFeeAmount");
                                }

                                #endregion

                                #region (deliveryPolicyType) 배송비 구분

                                if (jsonData.SelectToken("productOrder.deliveryPolicyType") != null)
                                {
                                    // The policy type is copied from the closing item only.
                                    _dr["p_deliveryPolicyType"] = (string)jsonData.SelectToken("productOrder.deliveryPolicyType");
                                }

                                #endregion

                                #region (expectedDeliveryMethod) 배송예정방법

                                if (jsonData.SelectToken("productOrder.expectedDeliveryMethod") != null)
                                {
                                    // The expected delivery method is copied as text.
                                    _dr["p_expectedDeliveryMethod"] = (string)jsonData.SelectToken("productOrder.expectedDeliveryMethod");
                                }

                                #endregion

                                #region (freeGift) 증정품명

                                if (jsonData.SelectToken("productOrder.freeGift") != null)
                                {
                                    // The free-gift text comes from the closing item. Gifts
                                    // attached to earlier items of the group do not appear.
                                    _dr["p_freeGift"] = (string)jsonData.SelectToken("productOrder.freeGift");
                                }

                                #endregion

                                #region (mallId) 쇼핑몰 ID

                                if (jsonData.SelectToken("productOrder.mallId") != null)
                                {
                                    // The mall ID is copied when present.
                                    _dr["p_mallId"] = (string)jsonData.SelectToken("productOrder.mallId");
                                }

                                #endregion

                                #region (optionCode) 옵션코드

                                if (jsonData.SelectToken("productOrder.optionCode") != null)
                                {
                                    // The option code is the closing item's, while p_optionPrice
                                    // holds the group sum, so the two can describe different
                                    // items.
                                    _dr["p_optionCode"] = (string)jsonData.SelectToken("productOrder.optionCode");
                                }

                                #endregion

                                #region (optionPrice) 옵션가격

                                if (jsonData.SelectToken("productOrder.optionPrice") != null)
                                {
                                    // The group sum of option prices, not this item's option
                                    // price.
                                    _dr["p_optionPrice"] = T_optionPrice;
                                }

                                #endregion

                                #region (packageNumber) 묶음배송번호

                                // When the key is present, the bundle's fee is added to the
                                // dictionary here as well as in the loop above. The ContainsKey
                                // check keeps the fee from being counted twice.
                                if (jsonData.SelectToken("productOrder.packageNumber") != null)
                                {
                                    // In order mode a group can span several packages. Only the
                                    // closing item's package number appears here, although the fee
                                    // total covers every package in the group.
                                    _dr["p_packageNumber"] = (string)jsonData.SelectToken("productOrder.packageNumber");

                                    // 패키지 번호별로 배송비를 한 번만 담음.
                                    if (!dicT_delivery.ContainsKey((string)jsonData.SelectToken("productOrder.packageNumber")))
                                    {
                                        // Unlike the loop above, this cast has no fallback to 0,
                                        // so a package number with no fee token throws.
                                        dicT_delivery
                                            [(string)jsonData.SelectToken("productOrder.packageNumber")] =
                                            (double)jsonData.SelectToken("productOrder.deliveryFeeAmount");
                                    }
                                }

                                #endregion

                                #region (placeOrderDate) 발주일

                                if (jsonData.SelectToken("productOrder.placeOrderDate") != null)
                                {
                                    // The order placement date is kept through a string cast.
                                    _dr["p_placeOrderDate"] = (string)jsonData.SelectToken("productOrder.placeOrderDate");
                                }
                                #endregion

                                #region (placeOrderStatus) 발주상태

                                if (jsonData.SelectToken("productOrder.placeOrderStatus") != null)
                                {
                                    // The placement status is copied as text from the closing
                                    // item.
                                    _dr["p_placeOrderStatus"] = (string)jsonData.SelectToken("productOrder.placeOrderStatus");
                                }

                                #endregion

                                #region (productClass) 상품 종류

                                if (jsonData.SelectToken("productOrder.productClass") != null)
                                {
                                    // The product class is copied as text.
                                    _dr["p_productClass"] = (string)jsonData.SelectToken("productOrder.productClass");
                                }

                                #endregion

                                #region (productDiscountAmount) 판매자 부담 할인 금액

                                if (jsonData.SelectToken("productOrder.productDiscountAmount") != null)
                                {
                                    // The product discount is the closing item's own value, unlike
                                    // o_orderDiscountAmount, which holds the group sum.
                                    _dr["p_productDiscountAmount"] = (double)jsonData.SelectToken("productOrder.productDiscountAmount");
                                }

                                #endregion

                                #region (productId) 상품ID

                                if (jsonData.SelectToken("productOrder.productId") != null)
                                {
                                    // The product ID is the closing item's, so a row for several
                                    // products names only one product ID.
                                    _dr["p_productId"] = (string)jsonData.SelectToken("productOrder.productId");
                                }

                                #endregion

                                #region (productName) 상품명

                                if (jsonData.SelectToken("productOrder.productName") != null)
                                {
                                    // The summarised name built above, such as "<name> 외 2건".
                                    _dr["p_productName"] = _productName;
                                }
                                #endregion

                                #region (productOption) 상품옵션

                                if (jsonData.SelectToken("productOrder.productOption") != null)
                                {
                                    // The option text is the closing item's, matching p_optionCode
                                    // rather than the summed option price.
                                    _dr["p_productOption"] = (string)jsonData.SelectToken("productOrder.productOption");
                                }

                                #endregion

                                #region (productOrderId) 상품주문번호

                                if (jsonData.SelectToken("productOrder.productOrderId") != null)
                                {
                                    // The comma-joined IDs of the whole group.
                                    _dr["p_productOrderId"] = _productOrderName;
                                }
                                #endregion

                                #region (productOrderStatus) 상품주문상태

                                if (jsonData.SelectToken("productOrder.productOrderStatus") != null)
                                {
                                    // The product order status is the closing item's. Items of the
                                    // group in other statuses are not reflected.
                                    _dr["p_productOrderStatus"] = (string)jsonData.SelectToken("productOrder.productOrderStatus");
                                }

                                #endregion

                                #region (quantity) 상품구매수량

                                if (jsonData.SelectToken("productOrder.quantity") != null)
                                {
                                    // The total quantity for the group.
                                    _dr["p_quantity"] = T_Quantity;
                                }

                                #endregion

                                #region (sectionDeliveryFee) 구간 배송비

                                if (jsonData.SelectToken("productOrder.sectionDeliveryFee") != null)
                                {
                                    // The section delivery fee is a per-item double and is not
                                    // part of the package fee dictionary.
                                    _dr["p_sectionDeliveryFee"] = (double)jsonData.SelectToken("productOrder.sectionDeliveryFee");
                                }

                                #endregion

                                #region (sellerProductCode) 판매자 상품코드

                                if (jsonData.SelectToken("productOrder.sellerProductCode") != null)
                                {
                                    // The seller product code is copied from the closing item.
                                    _dr["p_sellerProductCode"] = (string)jsonData.SelectToken("productOrder.sellerProductCode");
                                }

                                #endregion

                                #region (originalProductId) 원상품번호

                                if (jsonData.SelectToken("productOrder.originalProductId") != null)
                                {
                                    // The original product ID is copied as text when present.
                                    _dr["p_originalProductId"] = (string)jsonData.SelectToken("productOrder.originalProductId");
                                }

                                #endregion

                                #region (merchantChannelId) 가맹점전시채널ID

                                if (jsonData.SelectToken("productOrder.merchantChannelId") != null)
                                {
                                    // The channel ID is copied as text.
                                    _dr["p_merchantChannelId"] = (string)jsonData.SelectToken("productOrder.merchantChannelId");
                                }

                                #endregion

                                #region (shippingAddress) 배송지

                                #region (addressType) 주소유형

                                if (jsonData.SelectToken("productOrder.shippingAddress.addressType") != null)
                                {
                                    // The shipping-address fields are copied one by one into
                                    // columns prefixed p_s_.
                                    _dr["p_s_addressType"] = (string)jsonData.SelectToken("productOrder.shippingAddress.addressType");
                                }

                                #endregion

                                #region (baseAddress) 기본주소

                                if (jsonData.SelectToken("productOrder.shippingAddress.baseAddress") != null)
                                {
                                    // Each shipping-address field has its own guard, so a partial
                                    // address fills only the matching p_s_ columns.
                                    _dr["p_s_baseAddress"] = (string)jsonData.SelectToken("productOrder.shippingAddress.baseAddress");
                                }

                                #endregion

                                #region (city) 구/군/시 상세 주소 정보

                                if (jsonData.SelectToken("productOrder.shippingAddress.city") != null)
                                {
                                    // The city is copied only when present.
                                    _dr["p_s_city"] = (string)jsonData.SelectToken("productOrder.shippingAddress.city");
                                }

                                #endregion

                                #region (country) 도시 상세 주소 정보 (우선 US 밖에 없음)

                                if (jsonData.SelectToken("productOrder.shippingAddress.country") != null)
                                {
                                    // The country is copied as text, with no default.
                                    _dr["p_s_country"] = (string)jsonData.SelectToken("productOrder.shippingAddress.country");
                                }

                                #endregion

                                #region (detailedAddress) 상세주소

                                if (jsonData.SelectToken("productOrder.shippingAddress.detailedAddress") != null)
                                {
                                    // The detailed line is stored apart from p_s_baseAddress.
                                    _dr["p_s_detailedAddress"] = (string)jsonData.SelectToken("productOrder.shippingAddress.detailedAddress");
                                }

                                #endregion

                                #region (name) 이름

                                if (jsonData.SelectToken("productOrder.shippingAddress.name") != null)
                                {
                                    // The recipient name, copied as text.
                                    _dr["p_s_name"] = (string)jsonData.SelectToken("productOrder.shippingAddress.name");
                                }

                                #endregion

                                #region (state) 주 상세 주소 정보 (현재 구현되지 않았음)

                                if (jsonData.SelectToken("productOrder.shippingAddress.state") != null)
                                {
                                    // The state stays DBNull when not sent.
                                    _dr["p_s_state"] = (string)jsonData.SelectToken("productOrder.shippingAddress.state");
                                }

                                #endregion

                                #region (tel1) 전화번호1 (ARS연결을 시도하여 실패 시 Call back처리가 되면 회사번호이고 성공 시 개인번호가 리턴됨)

                                if (jsonData.SelectToken("productOrder.shippingAddress.tel1") != null)
                                {
                                    // tel1 and tel2 of the shipping address go to separate columns
                                    // without any reordering.
                                    _dr["p_s_tel1"] = (string)jsonData.SelectToken("productOrder.shippingAddress.tel1");
                                }

                                #endregion

                                #region (tel2) 전화번호2 (ARS연결을 시도하여 실패 시 Call back처리가 되면 개인번호이고 성공 시 회사번호가 리턴됨)

                                if (jsonData.SelectToken("productOrder.shippingAddress.tel2") != null)
                                {
                                    // tel2 is independent of tel1.
                                    _dr["p_s_tel2"] = (string)jsonData.SelectToken("productOrder.shippingAddress.tel2");
                                }

                                #endregion

                                #region (zipCode) 고객 우편번호

                                if (jsonData.SelectToken("productOrder.shippingAddress.zipCode") != null)
                                {
                                    // The zip code goes through a string cast, so a code sent as a
                                    // string keeps its leading zeros.
                                    _dr["p_s_zipCode"] = (string)jsonData.SelectToken("productOrder.shippingAddress.zipCode");
                                }

                                #endregion

                                #region (isRoadNameAddress) 도로명 주소 여부

                                if (jsonData.SelectToken("productOrder.shippingAddress.isRoadNameAddress") != null)
                                {
                                    // The bool cast throws on a non-boolean token.
                                    _dr["p_s_isRoadNameAddress"] = (bool)jsonData.SelectToken("productOrder.shippingAddress.isRoadNameAddress");
                                }

                                #endregion

                                #region (pickupLocationType) 픽업 장소 유형

                                if (jsonData.SelectToken("productOrder.shippingAddress.pickupLocationType") != null)
                                {
                                    // The pickup location type and its content below are separate
                                    // columns, each guarded on its own token.
                                    _dr["p_s_pickupLocationType"] = (string)jsonData.SelectToken("productOrder.shippingAddress.pickupLocationType");
                                }

                                #endregion

                                #region (pickupLocationContent) 픽업 장소 내용

                                if (jsonData.SelectToken("productOrder.shippingAddress.pickupLocationContent") != null)
                                {
                                    // The pickup location text is copied as given.
                                    _dr["p_s_pickupLocationContent"] = (string)jsonData.SelectToken("productOrder.shippingAddress.pickupLocationContent");
                                }

                                #endregion

                                #region (entryMethod) 출입방법유형

                                if (jsonData.SelectToken("productOrder.shippingAddress.entryMethod") != null)
                                {
                                    // The entry method type and its content below follow the same
                                    // pairing as the pickup fields.
                                    _dr["p_s_entryMethod"] = (string)jsonData.SelectToken("productOrder.shippingAddress.entryMethod");
                                }

                                #endregion

                                #region (entryMethodContent) 출입방법내용

                                if (jsonData.SelectToken("productOrder.shippingAddress.entryMethodContent") != null)
                                {
                                    // The entry method text is copied as given.
                                    _dr["p_s_entryMethodContent"] = (string)jsonData.SelectToken("productOrder.shippingAddress.entryMethodContent");
                                }

                                #endregion

                                #endregion

                                #region (shippingDueDate) 발송예정일

                                if (jsonData.SelectToken("productOrder.shippingDueDate") != null)
                                {
                                    // The shipping due date is kept through a string cast and not
                                    // reformatted.
                                    _dr["p_shippingDueDate"] = (string)jsonData.SelectToken("productOrder.shippingDueDate");
                                }

                                #endregion

                                #region (shippingFeeType) 배송비 유형

                                if (jsonData.SelectToken("productOrder.shippingFeeType") != null)
                                {
                                    // The shipping fee type is copied from the closing item.
                                    _dr["p_shippingFeeType"] = (string)jsonData.SelectToken("productOrder.shippingFeeType");
                                }

                                #endregion

                                #region (shippingMemo) 배송메모

                                if (jsonData.SelectToken("productOrder.shippingMemo") != null)
                                {
                                    // The shipping memo is the closing item's. Memos on earlier
                                    // items of the group are dropped.
                                    _dr["p_shippingMemo"] = (string)jsonData.SelectToken("productOrder.shippingMemo");
                                }

                                #endregion

                                #region (takingAddress) 출고지 ID (versionId가 2일 경우 출고지 ID 값 리턴, versionId가 2가 아닐 경우 출고지 주소 값 리턴)

                                #region (addressType) 주소유형

                                // The taking-address fields go into columns prefixed p_t_. Per the
                                // region comment, their meaning depends on the response's
                                // versionId.
                                if (jsonData.SelectToken("productOrder.takingAddress.addressType") != null)
                                {
                                    _dr["p_t_addressType"] = (string)jsonData.SelectToken("productOrder.takingAddress.addressType");
                                }

                                #endregion

                                #region (baseAddress) 기본주소

                                if (jsonData.SelectToken("productOrder.takingAddress.baseAddress") != null)
                                {
                                    // The base address under the p_t_ prefix, stored apart from
                                    // p_t_detailedAddress.
                                    _dr["p_t_baseAddress"] = (string)jsonData.SelectToken("productOrder.takingAddress.baseAddress");
                                }

                                #endregion

                                #region (city) 구/군/시 상세 주소 정보

                                if (jsonData.SelectToken("productOrder.takingAddress.city") != null)
                                {
                                    // The city is copied only when present.
                                    _dr["p_t_city"] = (string)jsonData.SelectToken("productOrder.takingAddress.city");
                                }

                                #endregion

                                #region (country) 도시 상세 주소 정보 (우선 US 밖에 없음)

                                if (jsonData.SelectToken("productOrder.takingAddress.country") != null)
                                {
                                    // The country is copied as text.
                                    _dr["p_t_country"] = (string)jsonData.SelectToken("productOrder.takingAddress.country");
                                }

                                #endregion

                                #region (detailedAddress) 상세주소

                                if (jsonData.SelectToken("productOrder.takingAddress.detailedAddress") != null)
                                {
                                    // The detailed line of the taking address.
                                    _dr["p_t_detailedAddress"] = (string)jsonData.SelectToken("productOrder.takingAddress.detailedAddress");
                                }

                                #endregion

                                #region (name) 이름

                                if (jsonData.SelectToken("productOrder.takingAddress.name") != null)
                                {
                                    // The name for the taking address.
                                    _dr["p_t_name"] = (string)jsonData.SelectToken("productOrder.takingAddress.name");
                                }

                                #endregion

                                #region (state) 주 상세 주소 정보 (현재 구현되지 않았음)

                                if (jsonData.SelectToken("productOrder.takingAddress.state") != null)
                                {
                                    // The state stays DBNull when absent.
                                    _dr["p_t_state"] = (string)jsonData.SelectToken("productOrder.takingAddress.state");
                                }

                                #endregion

                                #region (tel1) 전화번호1 (ARS연결을 시도하여 실패 시 Call back처리가 되면 회사번호이고 성공 시 개인번호가 리턴됨)

                                if (jsonData.SelectToken("productOrder.takingAddress.tel1") != null)
                                {
                                    // tel1 of the taking address.
                                    _dr["p_t_tel1"] = (string)jsonData.SelectToken("productOrder.takingAddress.tel1");
                                }

                                #endregion

                                #region (tel2) 전화번호2 (ARS연결을 시도하여 실패 시 Call back처리가 되면 개인번호이고 성공 시 회사번호가 리턴됨)

                                if (jsonData.SelectToken("productOrder.takingAddress.tel2") != null)
                                {
                                    // tel2 of the taking address, independent of tel1.
                                    _dr["p_t_tel2"] = (string)jsonData.SelectToken("productOrder.takingAddress.tel2");
                                }

                                #endregion

                                #region (zipCode) 고객 우편번호

                                if (jsonData.SelectToken("productOrder.takingAddress.zipCode") != null)
                                {
                                    // The zip code of the taking address goes through a string
                                    // cast.
                                    _dr["p_t_zipCode"] = (string)jsonData.SelectToken("productOrder.takingAddress.zipCode");
                                }

                                #endregion

                                #region (isRoadNameAddress) 도로명 주소 여부

                                if (jsonData.SelectToken("productOrder.takingAddress.isRoadNameAddress") != null)
                                {
                                    // A bool cast like the other isRoadNameAddress columns. A
                                    // value that the cast cannot turn into a boolean throws.
                                    _dr["p_t_isRoadNameAddress"] = (bool)jsonData.SelectToken("productOrder.takingAddress.isRoadNameAddress");
                                }

                                #endregion

                                #endregion

                                #region (totalPaymentAmount) 총 결제금액

                                if (jsonData.SelectToken("productOrder.totalPaymentAmount") != null)
                                {
                                    // The group sum of totalPaymentAmount.
                                    _dr["p_totalPaymentAmount"] = T_totalPaymentAmount;
                                }

                                #endregion

                                #region (totalProductAmount) 상품구매금액 : (상품별 최초 상품 금액 * 수량)의 합

                                if (jsonData.SelectToken("productOrder.totalProductAmount") != null)
                                {
                                    // The group sum of totalProductAmount.
                                    _dr["p_totalProductAmount"] = T_TotalProductAmount;
                                }

                                #endregion

                                #region (unitPrice) 옵션을 제외한 상품 1개의 가격

                                if (jsonData.SelectToken("productOrder.unitPrice") != null)
                                {
                                    // The sum of the items' unit prices, not a per-unit price. Two
                                    // items at 5000 and 7000 give 12000.
                                    _dr["p_unitPrice"] = T_unitPrice;
                                }

                                #endregion

                                #region (sellerBurdenDiscountAmount) 네이버 부담 할인 금액

                                if (jsonData.SelectToken("productOrder.sellerBurdenDiscountAmount") != null)
                                {
                                    // This discount is the closing item's own share and is not
                                    // summed, so a three-item group shows only the last item's
                                    // amount.
                                    _dr["p_sellerBurdenDiscountAmount"] = (double)jsonData.SelectToken("productOrder.sellerBurdenDiscountAmount");
                                }

                                #endregion

                                #region (commissionRatingType) 수수료 조건 유형

                                if (jsonData.SelectToken("productOrder.commissionRatingType") != null)
                                {
                                    // The commission rating type is copied as text.
                                    _dr["p_commissionRatingType"] = (string)jsonData.SelectToken("productOrder.commissionRatingType");
                                }

                                #endregion

                                #region (commissionPrePayStatus) 수수료 사전결제 상태

                                if (jsonData.SelectToken("productOrder.commissionPrePayStatus") != null)
                                {
                                    // The prepay status is copied as text from the closing item.
                                    _dr["p_commissionPrePayStatus"] = (string)jsonData.SelectToken("productOrder.commissionPrePayStatus");
                                }

                                #endregion

                                #region (paymentCommission) 결제수수료

                                if (jsonData.SelectToken("productOrder.paymentCommission") != null)
                                {
                                    // This commission is the closing item's only. A multi-item row
                                    // therefore carries one item's commission next to group-wide
                                    // amounts.
                                    _dr["p_paymentCommission"] = (double)jsonData.SelectToken("productOrder.paymentCommission");
                                }

                                #endregion

                                #region (saleCommission) 판매수수료

                                if (jsonData.SelectToken("productOrder.saleCommission") != null)
                                {
                                    // The sale commission is also the closing item's value and is
                                    // not summed.
                                    _dr["p_saleCommission"] = (double)jsonData.SelectToken("productOrder.saleCommission");
                                }

                                #endregion

                                #region (expectedSettlementAmount) 예상정산기준금액

                                if (jsonData.SelectToken("productOrder.expectedSettlementAmount") != null)
                                {
                                    // The expected settlement amount is a per-item double and is
                                    // not summed over the group.
                                    _dr["p_expectedSettlementAmount"] = (double)jsonData.SelectToken("productOrder.expectedSettlementAmount");
                                }

                                #endregion

                                #region (inflowPath) 외부 유입 경로

                                if (jsonData.SelectToken("productOrder.inflowPath") != null)
                                {
                                    // The inflow path is copied as text.
                                    _dr["p_inflowPath"] = (string)jsonData.SelectToken("productOrder.inflowPath");
                                }
                                #endregion

                                #region (itemNo) 상품번호

                                if (jsonData.SelectToken("productOrder.itemNo") != null)
                                {
                                    // The item number goes through a string cast, so a numeric
                                    // token becomes invariant-culture text.
                                    _dr["p_itemNo"] = (string)jsonData.SelectToken("productOrder.itemNo");
                                }
                                #endregion

                                #region (optionManageCode) 옵션관리코드

                                if (jsonData.SelectToken("productOrder.optionManageCode") != null)
                                {
                                    // The option management code is the closing item's.
                                    _dr["p_optionManageCode"] = (string)jsonData.SelectToken("productOrder.optionManageCode");
                                }

                                #endregion

                                #region (sellerCustomCode1) 판매자 상품 코드1 (최대 50자)

                                if (jsonData.SelectToken("productOrder.sellerCustomCode1") != null)
                                {
                                    // The custom code is copied as text, with no length check in
                                    // this method.
                                    _dr["p_sellerCustomCode1"] = (string)jsonData.SelectToken("productOrder.sellerCustomCode1");
                                }

                                #endregion

                                #region (sellerCustomCode2) 판매자 상품 코드2 (최대 50자)

                                if (jsonData.SelectToken("productOrder.sellerCustomCode2") != null)
                                {
                                    // The second custom code, also copied without a length check.
                                    _dr["p_sellerCustomCode2"] = (string)jsonData.SelectToken("productOrder.sellerCustomCode2");
                                }

                                #endregion

                                #region (claimId) 클레임ID

                                if (jsonData.SelectToken("productOrder.claimId") != null)
                                {
                                    // The claim ID of the closing item. A claim on another item of
                                    // the group is not linked here.
                                    _dr["p_claimId"] = (string)jsonData.SelectToken("productOrder.claimId");
                                }

                                #endregion

                                #region (channelCommission) 채널 수수료 금액

                                if (jsonData.SelectToken("productOrder.channelCommission") != null)
                                {
                                    // The channel commission is a per-item double.
                                    _dr["p_channelCommission"] = (double)jsonData.SelectToken("productOrder.channelCommission");
                                }

                                #endregion

                                #region (individualCustomUniqueCode) 개인 통관용 부호

                                if (jsonData.SelectToken("productOrder.individualCustomUniqueCode") != null)
                                {
                                    // Copied as text when present.
                                    _dr["p_individualCustomUniqueCode"] = (string)jsonData.SelectToken("productOrder.individualCustomUniqueCode");
                                }

                                #endregion

                                #region (productImediateDiscountAmount) 판매자 상품즉시 할인 금액

                                if (jsonData.SelectToken("productOrder.productImediateDiscountAmount") != null)
                                {
                                    // This immediate discount is the closing item's own amount and
                                    // is not summed.
                                    _dr["p_productImediateDiscountAmount"] = (double)jsonData.SelectToken("productOrder.productImediateDiscountAmount");
                                }

                                #endregion

                                #region (productProductDiscountAmount) 판매자 상품할인 쿠폰 할인 금액

                                if (jsonData.SelectToken("productOrder.productProductDiscountAmount") != null)
                                {
                                    // The coupon discount is read the same way, per item and not
                                    // summed.
                                    _dr["p_productProductDiscountAmount"] = (double)jsonData.SelectToken("productOrder.productProductDiscountAmount");
                                }

                                #endregion

                                #region (productMultiplePurchaseDiscountAmount) 판매자 복수구매 할인 금액

                                if (jsonData.SelectToken("productOrder.productMultiplePurchaseDiscountAmount") != null)
                                {
                                    // The multiple-purchase discount is per item and not summed.
                                    _dr["p_productMultiplePurchaseDiscountAmount"] = (double)jsonData.SelectToken("productOrder.productMultiplePurchaseDiscountAmount");
                                }

                                #endregion

                                #region (sellerBurdenImediateDiscountAmount) 네이버 상품즉시 할인 금액

                                if (jsonData.SelectToken("productOrder.sellerBurdenImediateDiscountAmount") != null)
                                {
                                    // The immediate discount of the other burden side is copied
                                    // per item.
                                    _dr["p_sellerBurdenImediateDiscountAmount"] = (double)jsonData.SelectToken("productOrder.sellerBurdenImediateDiscountAmount");
                                }

                                #endregion

                                #region (sellerBurdenProductDiscountAmount) 네이버 상품할인 쿠폰 할인 금액

                                if (jsonData.SelectToken("productOrder.sellerBurdenProductDiscountAmount") != null)
                                {
                                    // Coupon discount from the closing item.
                                    _dr["p_sellerBurdenProductDiscountAmount"] = (double)jsonData.SelectToken("productOrder.sellerBurdenProductDiscountAmount");
                                }

                                #endregion

                                #region (sellerBurdenMultiplePurchaseDiscountAmount) 네이버 복수구매 할인 금액

                                if (jsonData.SelectToken("productOrder.sellerBurdenMultiplePurchaseDiscountAmount") != null)
                                {
                                    // Multiple-purchase discount from the closing item, not
                                    // summed.
                                    _dr["p_sellerBurdenMultiplePurchaseDiscountAmount"] = (double)jsonData.SelectToken("productOrder.sellerBurdenMultiplePurchaseDiscountAmount");
                                }

                                #endregion

                                #region (knowledgeShoppingSellingInterlockCommission) 지식쇼핑 연동 과금 금액

                                if (jsonData.SelectToken("productOrder.knowledgeShoppingSellingInterlockCommission") != null)
                                {
                                    // The interlock commission is a per-item double.
                                    _dr["p_knowledgeShoppingSellingInterlockCommission"] = (double)jsonData.SelectToken("productOrder.knowledgeShoppingSellingInterlockCommission");
                                }

                                #endregion

                                #region (giftReceivingStatus) 사은품 증정 상태

                                if (jsonData.SelectToken("productOrder.giftReceivingStatus") != null)
                                {
                                    // The gift receiving status is copied as text.
                                    _dr["p_giftReceivingStatus"] = (string)jsonData.SelectToken("productOrder.giftReceivingStatus");
                                }

                                #endregion

                                #region (sellerBurdenStoreDiscountAmount) 스토어 부담 할인 금액

                                if (jsonData.SelectToken("productOrder.sellerBurdenStoreDiscountAmount") != null)
                                {
                                    // The store-burden discount is the closing item's value.
                                    _dr["p_sellerBurdenStoreDiscountAmount"] = (double)jsonData.SelectToken("productOrder.sellerBurdenStoreDiscountAmount");
                                }

                                #endregion

                                #region (sellerBurdenMultiplePurchaseDiscountType) 복수구매 할인 타입

                                if (jsonData.SelectToken("productOrder.sellerBurdenMultiplePurchaseDiscountType") != null)
                                {
                                    // The discount type is copied as text next to the matching
                                    // amount.
                                    _dr["p_sellerBurdenMultiplePurchaseDiscountType"] = (string)jsonData.SelectToken("productOrder.sellerBurdenMultiplePurchaseDiscountType");
                                }

                                #endregion

                                #region (logisticsCompanyId) 로지스틱스 사업자 번호

                                if (jsonData.SelectToken("productOrder.logisticsCompanyId") != null)
                                {
                                    // The logistics company ID is copied as text.
                                    _dr["p_logisticsCompanyId"] = (string)jsonData.SelectToken("productOrder.logisticsCompanyId");
                                }

                                #endregion

                                #region (logisticsCenterId) 롯데택배 센터 코드

                                if (jsonData.SelectToken("productOrder.logisticsCenterId") != null)
                                {
                                    // The center code is copied as text when present.
                                    _dr["p_logisticsCenterId"] = (string)jsonData.SelectToken("productOrder.logisticsCenterId");
                                }

                                #endregion

                                #region (hopeDelivery) 희망배송정보

                                #region (region) 지역

                                // The hope-delivery fields are copied into columns prefixed p_h_.
                                if (jsonData.SelectToken("productOrder.hopeDelivery.region") != null)
                                {
                                    _dr["p_h_region"] = (string)jsonData.SelectToken("productOrder.hopeDelivery.region");
                                }

                                #endregion

                                #region (additionalFee) 도서산간추가금액

                                if (jsonData.SelectToken("productOrder.hopeDelivery.additionalFee") != null)
                                {
                                    // A double cast, so the additional fee must be numeric when
                                    // present.
                                    _dr["p_h_additionalFee"] = (double)jsonData.SelectToken("productOrder.hopeDelivery.additionalFee");
                                }

                                #endregion

                                #region (hopeDeliveryYmd) 희망배송일자 : 구매자가 특정 일자에 상품이 배송되도록 요청한 일자(yyyy-MM-dd)

                                if (jsonData.SelectToken("productOrder.hopeDelivery.hopeDeliveryYmd") != null)
                                {
                                    // The requested date is kept through a string cast, without
                                    // DateTime formatting.
                                    _dr["p_h_hopeDeliveryYmd"] = (string)jsonData.SelectToken("productOrder.hopeDelivery.hopeDeliveryYmd");
                                }

                                #endregion

                                #region (hopeDeliveryHm) 희망배송시간 : 구매자가 특정 시간대에 상품이 배송되도록 요청한 시간(Hm)

                                if (jsonData.SelectToken("productOrder.hopeDelivery.hopeDeliveryHm") != null)
                                {
                                    // The requested time is copied as text.
                                    _dr["p_h_hopeDeliveryHm"] = (string)jsonData.SelectToken("productOrder.hopeDelivery.hopeDeliveryHm");
                                }

                                #endregion

                                #region (changeReason) 변경 사유

                                if (jsonData.SelectToken("productOrder.hopeDelivery.changeReason") != null)
                                {
                                    // The change reason is copied as text.
                                    _dr["p_h_changeReason"] = (string)jsonData.SelectToken("productOrder.hopeDelivery.changeReason");
                                }

                                #endregion

                                #region (changer) 변경자 : 구매자가 직접 변경했을경우 USER, 판매자가 직접 변경했을경우 SELLER

                                if (jsonData.SelectToken("productOrder.hopeDelivery.changer") != null)
                                {
                                    // The changer value is copied as text, with no mapping.
                                    _dr["p_h_changer"] = (string)jsonData.SelectToken("productOrder.hopeDelivery.changer");
                                }

                                #endregion

                                #endregion

                                #region (arrivalGuaranteeDate) 도착 보장일 구매확정일로부터 3영업일 후(yyyy-MM-dd'T'HH:mm:ss.SSSXXX) 해외직구 최상단 노출로 구매한 주문건만 호출

                                if (jsonData.SelectToken("productOrder.arrivalGuaranteeDate") != null)
                                {
                                    // The guarantee date goes through a string cast and is not
                                    // rebuilt with a fixed format.
                                    _dr["p_arrivalGuaranteeDate"] = (string)jsonData.SelectToken("productOrder.arrivalGuaranteeDate");
                                }

                                #endregion

                                #region (deliveryAttributeType) 배송 속성 타입 : FROZEN(냉동), COLD(냉장), ROOM_TEMPERATURE(상온)

                                if (jsonData.SelectToken("productOrder.deliveryAttributeType") != null)
                                {
                                    // The delivery attribute type is the closing item's, so mixed
                                    // groups show a single attribute.
                                    _dr["p_deliveryAttributeType"] = (string)jsonData.SelectToken("productOrder.deliveryAttributeType");
                                }

                                #endregion
                            }
                            #endregion

                            #region (return)

                            #region (claimDeliveryFeeDemandAmount) 반품배송비금액

                            // The return section comes from the group's last item only, the same
                            // as the other claim sections.
                            if (jsonData.SelectToken("return") != null)
                            {
                                if (jsonData.SelectToken("return.claimDeliveryFeeDemandAmount") != null)
                                {
                                    // Return amounts are copied from the closing item and are not
                                    // summed, the same as the exchange amounts.
                                    _dr["r_claimDeliveryFeeDemandAmount"] = (double)jsonData.SelectToken("return.claimDeliveryFeeDemandAmount");
                                }

                                #endregion

                                #region (claimDeliveryFeePayMeans) 반품배송비결제수단

                                if (jsonData.SelectToken("return.claimDeliveryFeePayMeans") != null)
                                {
                                    // The pay means and the pay method below describe the return
                                    // delivery fee and are stored separately.
                                    _dr["r_claimDeliveryFeePayMeans"] = (string)jsonData.SelectToken("return.claimDeliveryFeePayMeans");
                                }

                                #endregion

                                #region (claimDeliveryFeePayMethod) 반품배송비결제방법

                                if (jsonData.SelectToken("return.claimDeliveryFeePayMethod") != null)
                                {
                                    // Copied as text when present.
                                    _dr["r_claimDeliveryFeePayMethod"] = (string)jsonData.SelectToken("return.claimDeliveryFeePayMethod");
                                }

                                #endregion

                                #region (claimRequestDate) 클레임요청일

                                if (jsonData.SelectToken("return.claimRequestDate") != null)
                                {
                                    // The return request date is kept through a string cast.
                                    _dr["r_claimRequestDate"] = (string)jsonData.SelectToken("return.claimRequestDate");
                                }

                                #endregion

                                #region (claimStatus) 클레임상태

                                if (jsonData.SelectToken("return.claimStatus") != null)
                                {
                                    // r_claimStatus sits beside c_claimStatus and e_claimStatus,
                                    // each filled from its own section.
                                    _dr["r_claimStatus"] = (string)jsonData.SelectToken("return.claimStatus");
                                }

                                #endregion

                                #region (collectAddress) 수거지 주소

                                #region (addressType) 주소유형

                                // The return collection-address fields go into columns prefixed
                                // r_c_.
                                if (jsonData.SelectToken("return.collectAddress.addressType") != null)
                                {
                                    // The address type is copied first. The other collection
                                    // fields follow with separate guards under r_c_.
                                    _dr["r_c_addressType"] = (string)jsonData.SelectToken("return.collectAddress.addressType");
                                }

                                #endregion

                                #region (baseAddress) 기본주소

                                if (jsonData.SelectToken("return.collectAddress.baseAddress") != null)
                                {
                                    // The base address, stored apart from r_c_detailedAddress.
                                    _dr["r_c_baseAddress"] = (string)jsonData.SelectToken("return.collectAddress.baseAddress");
                                }

                                #endregion

                                #region (city) 구/군/시 상세 주소 정보

                                if (jsonData.SelectToken("return.collectAddress.city") != null)
                                {
                                    // The city is copied only when present.
                                    _dr["r_c_city"] = (string)jsonData.SelectToken("return.collectAddress.city");
                                }

                                #endregion

                                #region (country) 도시 상세 주소 정보 (우선 US 밖에 없음)

                                if (jsonData.SelectToken("return.collectAddress.country") != null)
                                {
                                    // The country is copied as text.
                                    _dr["r_c_country"] = (string)jsonData.SelectToken("return.collectAddress.country");
                                }

                                #endregion

                                #region (detailedAddress) 상세주소

                                if (jsonData.SelectToken("return.collectAddress.detailedAddress") != null)
                                {
                                    // The detailed line of the collection address.
                                    _dr["r_c_detailedAddress"] = (string)jsonData.SelectToken("return.collectAddress.detailedAddress");
                                }

                                #endregion

                                #region (name) 이름

                                if (jsonData.SelectToken("return.collectAddress.name") != null)
                                {
                                    // The name for the collection address.
                                    _dr["r_c_name"] = (string)jsonData.SelectToken("return.collectAddress.name");
                                }

                                #endregion

                                #region (state) 주 상세 주소 정보 (현재 구현되지 않았음)

                                if (jsonData.SelectToken("return.collectAddress.state") != null)
                                {
                                    // The state stays DBNull when not sent.
                                    _dr["r_c_state"] = (string)jsonData.SelectToken("return.collectAddress.state");
                                }

                                #endregion

                                #region (tel1) 전화번호1 (ARS연결을 시도하여 실패 시 Call back처리가 되면 회사번호이고 성공 시 개인번호가 리턴됨)

                                if (jsonData.SelectToken("return.collectAddress.tel1") != null)
                                {
                                    // tel1 of the return collection address.
                                    _dr["r_c_tel1"] = (string)jsonData.SelectToken("return.collectAddress.tel1");
                                }

                                #endregion

                                #region (tel2) 전화번호2 (ARS연결을 시도하여 실패 시 Call back처리가 되면 개인번호이고 성공 시 회사번호가 리턴됨)

                                if (jsonData.SelectToken("return.collectAddress.tel2") != null)
                                {
                                    // tel2, independent of tel1.
                                    _dr["r_c_tel2"] = (string)jsonData.SelectToken("return.collectAddress.tel2");
                                }

                                #endregion

                                #region (zipCode) 고객 우편번호

                                if (jsonData.SelectToken("return.collectAddress.zipCode") != null)
                                {
                                    // The zip code goes through a string cast.
                                    _dr["r_c_zipCode"] = (string)jsonData.SelectToken("return.collectAddress.zipCode");
                                }

                                #endregion

                                #region (isRoadNameAddress) 도로명 주소 여부

                                if (jsonData.SelectToken("return.collectAddress.isRoadNameAddress") != null)
                                {
                                    // A bool cast, so a value that the cast cannot turn into a
                                    // boolean throws and ends the parse.
                                    _dr["r_c_isRoadNameAddress"] = (bool)jsonData.SelectToken("return.collectAddress.isRoadNameAddress");
                                }

                                #endregion

                                #endregion

                                #region (collectCompletedDate) 수거완료일시

                                if (jsonData.SelectToken("return.collectCompletedDate") != null)
                                {
                                    // The collection completion time is kept through a string
                                    // cast, without reformatting.
                                    _dr["r_collectCompletedDate"] = (string)jsonData.SelectToken("return.collectCompletedDate");
                                }

                                #endregion

                                #region (collectDeliveryCompany) 수거배송업체

                                if (jsonData.SelectToken("return.collectDeliveryCompany") != null)
                                {
                                    // The collection carrier for the return is copied as text.
                                    _dr["r_collectDeliveryCompany"] = (string)jsonData.SelectToken("return.collectDeliveryCompany");
                                }

                                #endregion

                                #region (collectDeliveryMethod) 수거배송방법

                                if (jsonData.SelectToken("return.collectDeliveryMethod") != null)
                                {
                                    // The collection method comes from the closing item's return
                                    // section only.
                                    _dr["r_collectDeliveryMethod"] = (string)jsonData.SelectToken("return.collectDeliveryMethod");
                                }

                                #endregion

                                #region (collectStatus) 수거상태

                                if (jsonData.SelectToken("return.collectStatus") != null)
                                {
                                    // The collection status is copied as text.
                                    _dr["r_collectStatus"] = (string)jsonData.SelectToken("return.collectStatus");
                                }

                                #endregion

                                #region (collectTrackingNumber) 수거송장번호

                                if (jsonData.SelectToken("return.collectTrackingNumber") != null)
                                {
                                    // The collection tracking number is kept as text.
                                    _dr["r_collectTrackingNumber"] = (string)jsonData.SelectToken("return.collectTrackingNumber");
                                }

                                #endregion

                                #region (etcFeeDemandAmount) 기타처리비용금액

                                if (jsonData.SelectToken("return.etcFeeDemandAmount") != null)
                                {
                                    // A double cast, so the extra-fee amount must be numeric when
                                    // present.
                                    _dr["r_etcFeeDemandAmount"] = (double)jsonData.SelectToken("return.etcFeeDemandAmount");
                                }

                                #endregion

                                #region (etcFeePayMeans) 기타처리비용결제수단

                                if (jsonData.SelectToken("return.etcFeePayMeans") != null)
                                {
                                    // The pay means and the pay method of the extra fee go into
                                    // separate columns.
                                    _dr["r_etcFeePayMeans"] = (string)jsonData.SelectToken("return.etcFeePayMeans");
                                }

                                #endregion

                                #region (etcFeePayMethod) 기타처리비용결제방법

                                if (jsonData.SelectToken("return.etcFeePayMethod") != null)
                                {
                                    // Copied only when present.
                                    _dr["r_etcFeePayMethod"] = (string)jsonData.SelectToken("return.etcFeePayMethod");
                                }

                                #endregion

                                #region (holdbackDetailedReason) 철회보류상세사유
                                if (jsonData.SelectToken("return.holdbackDetailedReason") != null)
                                {
                                    // The return holdback fields are copied one by one and can
                                    // appear in any combination.
                                    _dr["r_holdbackDetailedReason"] = (string)jsonData.SelectToken("return.holdbackDetailedReason");
                                }

                                #endregion

                                #region (holdbackReason) 철회보류사유

                                if (jsonData.SelectToken("return.holdbackReason") != null)
                                {
                                    // The holdback reason comes from the closing item.
                                    _dr["r_holdbackReason"] = (string)jsonData.SelectToken("return.holdbackReason");
                                }

                                #endregion

                                #region (holdbackStatus) 철회보류상태

                                if (jsonData.SelectToken("return.holdbackStatus") != null)
                                {
                                    // The holdback status is copied as text.
                                    _dr["r_holdbackStatus"] = (string)jsonData.SelectToken("return.holdbackStatus");
                                }

                                #endregion

                                #region (refundExpectedDate) 환불예상일

                                if (jsonData.SelectToken("return.refundExpectedDate") != null)
                                {
                                    // The refund expectation is kept through a string cast.
                                    _dr["r_refundExpectedDate"] = (string)jsonData.SelectToken("return.refundExpectedDate");
                                }

                                #endregion

                                #region (refundStandbyReason) 환불보류사유

                                if (jsonData.SelectToken("return.refundStandbyReason") != null)
                                {
                                    // The standby reason is independent of the standby status
                                    // below.
                                    _dr["r_refundStandbyReason"] = (string)jsonData.SelectToken("return.refundStandbyReason");
                                }

                                #endregion

                                #region (refundStandbyStatus) 환불보류상태

                                if (jsonData.SelectToken("return.refundStandbyStatus") != null)
                                {
                                    // The standby status is copied as text.
                                    _dr["r_refundStandbyStatus"] = (string)jsonData.SelectToken("return.refundStandbyStatus");
                                }

                                #endregion

                                #region (requestChannel) 요청채널

                                if (jsonData.SelectToken("return.requestChannel") != null)
                                {
                                    // The return copy of requestChannel goes to r_requestChannel
                                    // and does not touch the cancel or exchange channel columns.
                                    _dr["r_requestChannel"] = (string)jsonData.SelectToken("return.requestChannel");
                                }

                                #endregion

                                #region (returnDetailedReason) 반품상세사유

                                if (jsonData.SelectToken("return.returnDetailedReason") != null)
                                {
                                    // The detailed return reason is kept apart from the short
                                    // reason below.
                                    _dr["r_returnDetailedReason"] = (string)jsonData.SelectToken("return.returnDetailedReason");
                                }

                                #endregion

                                #region (returnReason) 반품사유

                                if (jsonData.SelectToken("return.returnReason") != null)
                                {
                                    // The short return reason is copied as text without mapping.
                                    _dr["r_returnReason"] = (string)jsonData.SelectToken("return.returnReason");
                                }

                                #endregion

                                #region (returnReceiveAddress) 반품수령지 주소

                                #region (addressType) 주소유형

                                // The return-receive address fields go into columns prefixed r_r_,
                                // kept apart from the exchange section's e_return_ columns.
                                if (jsonData.SelectToken("return.returnReceiveAddress.addressType") != null)
                                {
                                    // The address type is copied first. The remaining
                                    // receiving-address fields follow under the r_r_ prefix.
                                    _dr["r_r_addressType"] = (string)jsonData.SelectToken("return.returnReceiveAddress.addressType");
                                }

                                #endregion

                                #region (baseAddress) 기본주소

                                if (jsonData.SelectToken("return.returnReceiveAddress.baseAddress") != null)
                                {
                                    // The base address of the return receiving address.
                                    _dr["r_r_baseAddress"] = (string)jsonData.SelectToken("return.returnReceiveAddress.baseAddress");
                                }

                                #endregion

                                #region (city) 구/군/시 상세 주소 정보

                                if (jsonData.SelectToken("return.returnReceiveAddress.city") != null)
                                {
                                    // The city is copied only when present.
                                    _dr["r_r_city"] = (string)jsonData.SelectToken("return.returnReceiveAddress.city");
                                }

                                #endregion

                                #region (country) 도시 상세 주소 정보 (우선 US 밖에 없음)

                                if (jsonData.SelectToken("return.returnReceiveAddress.country") != null)
                                {
                                    // The country is copied as text.
                                    _dr["r_r_country"] = (string)jsonData.SelectToken("return.returnReceiveAddress.country");
                                }

                                #endregion

                                #region (detailedAddress) 상세주소

                                if (jsonData.SelectToken("return.returnReceiveAddress.detailedAddress") != null)
                                {
                                    // The detailed line of the receiving address.
                                    _dr["r_r_detailedAddress"] = (string)jsonData.SelectToken("return.returnReceiveAddress.detailedAddress");
                                }

                                #endregion

                                #region (name) 이름

                                if (jsonData.SelectToken("return.returnReceiveAddress.name") != null)
                                {
                                    // The name for the receiving address.
                                    _dr["r_r_name"] = (string)jsonData.SelectToken("return.returnReceiveAddress.name");
                                }

                                #endregion

                                #region (state) 주 상세 주소 정보 (현재 구현되지 않았음)

                                if (jsonData.SelectToken("return.returnReceiveAddress.state") != null)
                                {
                                    // The state stays DBNull when absent.
                                    _dr["r_r_state"] = (string)jsonData.SelectToken("return.returnReceiveAddress.state");
                                }

                                #endregion

                                #region (tel1) 전화번호1 (ARS연결을 시도하여 실패 시 Call back처리가 되면 회사번호이고 성공 시 개인번호가 리턴됨)

                                if (jsonData.SelectToken("return.returnReceiveAddress.tel1") != null)
                                {
                                    // tel1 of the return receiving address.
                                    _dr["r_r_tel1"] = (string)jsonData.SelectToken("return.returnReceiveAddress.tel1");
                                }

                                #endregion

                                #region (tel2) 전화번호2 (ARS연결을 시도하여 실패 시 Call back처리가 되면 개인번호이고 성공 시 회사번호가 리턴됨)

                                if (jsonData.SelectToken("return.returnReceiveAddress.tel2") != null)
                                {
                                    // tel2, independent of tel1.
                                    _dr["r_r_tel2"] = (string)jsonData.SelectToken("return.returnReceiveAddress.tel2");
                                }

                                #endregion

                                #region (zipCode) 고객 우편번호

                                if (jsonData.SelectToken("return.returnReceiveAddress.zipCode") != null)
                                {
                                    // The zip code goes through a string cast.
                                    _dr["r_r_zipCode"] = (string)jsonData.SelectToken("return.returnReceiveAddress.zipCode");
                                }

                                #endregion

                                #region (isRoadNameAddress) 도로명 주소 여부

                                if (jsonData.SelectToken("return.returnReceiveAddress.isRoadNameAddress") != null)
                                {
                                    // A bool cast, the same as r_c_isRoadNameAddress.
                                    _dr["r_r_isRoadNameAddress"] = (bool)jsonData.SelectToken("return.returnReceiveAddress.isRoadNameAddress");
                                }

                                #endregion

                                #endregion

                                #region (returnCompletedDate) 반품완료일시

                                if (jsonData.SelectToken("return.returnCompletedDate") != null)
                                {
                                    // The completion time is kept through a string cast and is not
                                    // formatted like the delivery timestamps.
                                    _dr["r_returnCompletedDate"] = (string)jsonData.SelectToken("return.returnCompletedDate");
                                }

                                #endregion

                                #region (holdbackConfigDate) 보류설정일시

                                if (jsonData.SelectToken("return.holdbackConfigDate") != null)
                                {
                                    // The holdback set time is copied as text.
                                    _dr["r_holdbackConfigDate"] = (string)jsonData.SelectToken("return.holdbackConfigDate");
                                }

                                #endregion

                                #region (holdbackConfigurer) 보류설정처리자

                                if (jsonData.SelectToken("return.holdbackConfigurer") != null)
                                {
                                    // The value that identifies the configurer is copied as text.
                                    _dr["r_holdbackConfigurer"] = (string)jsonData.SelectToken("return.holdbackConfigurer");
                                }

                                #endregion

                                #region (holdbackReleaseDate) 보류해제일시

                                if (jsonData.SelectToken("return.holdbackReleaseDate") != null)
                                {
                                    // The release time is kept through a string cast.
                                    _dr["r_holdbackReleaseDate"] = (string)jsonData.SelectToken("return.holdbackReleaseDate");
                                }

                                #endregion

                                #region (holdbackReleaser) 보류해제처리자

                                if (jsonData.SelectToken("return.holdbackReleaser") != null)
                                {
                                    // The releaser is copied as text.
                                    _dr["r_holdbackReleaser"] = (string)jsonData.SelectToken("return.holdbackReleaser");
                                }

                                #endregion

                                #region (claimDeliveryFeeProductOrderIds) 교환배송비 주문상품번호 목록

                                if (jsonData.SelectToken("return.claimDeliveryFeeProductOrderIds") != null)
                                {
                                    // A string cast, as in the exchange section, so a scalar token
                                    // is needed for the cast to succeed.
                                    _dr["r_claimDeliveryFeeProductOrderIds"] = (string)jsonData.SelectToken("return.claimDeliveryFeeProductOrderIds");
                                }

                                #endregion

                                #region (claimDeliveryFeeDiscountAmount) 교환배송비 할인 금액

                                if (jsonData.SelectToken("return.claimDeliveryFeeDiscountAmount") != null)
                                {
                                    // The discount on the return delivery fee is the closing
                                    // item's double value.
                                    _dr["r_claimDeliveryFeeDiscountAmount"] = (double)jsonData.SelectToken("return.claimDeliveryFeeDiscountAmount");
                                }

                                #endregion

                                #region (remoteAreaCostChargeAmount) 원격지역 추가비용 청구 금액

                                if (jsonData.SelectToken("return.remoteAreaCostChargeAmount") != null)
                                {
                                    // The last return field. After it, the row's
                                    // p_deliveryFeeAmount is replaced by the package fee total
                                    // before the row is added.
                                    _dr["r_remoteAreaCostChargeAmount"] = (double)jsonData.SelectToken("return.remoteAreaCostChargeAmount");
                                }
                            }

                                #endregion

                            #endregion
                            #endregion

                            // 배송비 계산 == 키를 패키지번호로 잡고 여러개의 배송비를 주지만 동일한 패키지 번호가 있기 때문에 배송비가 여러개가 된다.
                            T_Delivery = dicT_delivery.Values.Sum();
                            // 배송비 총 합 구한 것을 배송비에 넣어서 들어감.
                            _dr["p_deliveryFeeAmount"] = T_Delivery;

                            // The row is added only after the bundle fee total has replaced the
                            // per-item deliveryFeeAmount.
                            _dtTable.Rows.Add(_dr);
                        }

                        // Runs for every item that reaches this point, whether or not a row was
                        // written, so the next group always starts from zero.
                        T_TotalProductAmount = 0;
                        // The payment total restarts at 0 here, whether or not a row was written,
                        // so the next group does not inherit this group's sum.
                        T_totalPaymentAmount = 0;
                        // The quantity restarts at 0, so a following single-item group reports
                        // only its own quantity.
                        T_Quantity = 0;
                        // The unit-price sum is cleared together with the other totals.
                        T_unitPrice = 0;
                        // The option-price sum is cleared, so the next row's p_optionPrice covers
                        // only its own items.
                        T_optionPrice = 0;
                        // The discount sum is cleared, so o_orderDiscountAmount of the next group
                        // counts only that group's items.
                        T_OrderDiscountAmount = 0;
                        // Reset so the next group's name gets no " 외 N건" suffix unless it has more
                        // than one item.
                        _subCnt = 0;
                        // Without this reset the next group's ID list would begin with this
                        // group's IDs. Once it is empty, the IsNullOrEmpty test in the loop leaves
                        // out the leading comma again.
                        _productOrderName = string.Empty;

                        #region 그룹핑한 배송비를 초기화

                        // Cleared after each closed group. A package number that shows up again in
                        // a later group is charged again there, because the one-fee rule only
                        // applies within a group.
                        dicT_delivery.Clear();
                        // T_Delivery is recomputed from the dictionary before every row, so this
                        // reset matters only if the summing line is moved or made conditional.
                        T_Delivery = 0;
                        #endregion
                    }
                }

            }
            catch { throw; }
        }
    }
}

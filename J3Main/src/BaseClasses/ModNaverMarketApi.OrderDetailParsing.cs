/*
 * Flattens one detailed order-search JSON response into a DataTable whose columns come from the
 * schema returned by NaverMarketOrderSearchDetEmptyTable, producing one row per element of the
 * top-level "data" token. The work is done in two passes over the same element array. The first
 * pass collects one delivery fee per package number into a dictionary and sums them. The second
 * pass builds the rows section by section, writing the cancel, delivery, exchange, order,
 * productOrder and return keys into columns prefixed c_, d_, e_, o_, p_ and r_. Two values cross
 * element boundaries in the second pass: the response-wide delivery fee total, which is fixed
 * before any row is built, and a running payment sum that restarts when the next element's order
 * id differs from the current one. The filled table reaches the caller through the out parameter,
 * and any failure is rethrown rather than reported.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace J3Main.BaseClasses
{
    public partial class ModNaverMarketApi
    {
        /// <summary>
        /// Turns one detailed order-search response into rows of a table. _dtTable is null until
        /// the empty schema is copied, and then always points at that copy. Any exception,
        /// including a malformed JSON string, a missing column name or a failed cast, ends the
        /// whole method and is passed on to the caller, so a partial table is never taken as the
        /// result.
        /// </summary>
        private void NaverDetOrderSearch_Passing(string _sJson, out DataTable _dtTable)
        {
            // An out parameter must be assigned on every path out of the method. Setting it here,
            // before the try, meets that rule no matter how far the try body gets.
            _dtTable = null;
            // Declared once outside both loops and reused for every element. It carries nothing
            // from one element to the next, because the second loop clears it before testing each
            // element's sections.
            bool vResultFlag = false;

            // The try only wraps the work so that the bare rethrow at the end can pass errors on
            // unchanged. Nothing is caught, logged or converted along the way, so callers see the
            // original exception type and stack trace.
            try
            {
                // Works on a copy of the empty schema, so the template table itself never receives
                // rows. Every column name written below must exist in that schema. An unknown name
                // throws and ends parsing through the catch.
                _dtTable = NaverMarketOrderSearchDetEmptyTable().Copy();

                // Parse failures throw here, before any row exists.
                var data = JObject.Parse(_sJson);

                // A response without a "data" token produces an empty table and no error.
                if (data.SelectToken("data") != null)
                {
                    // The elements are copied into an array because the second loop reads the
                    // element after the current one by index.
                    var tokens = ((JToken)data.SelectToken("data")).ToArray();
                    // Holds the order id of the element after the current one, not of the current
                    // element. It is compared with the current element's id after the row is
                    // written, and that comparison decides whether the running payment sum carries
                    // over into the next element.
                    string _sOrderId = string.Empty;
                    // Shared by consecutive elements of one order. It grows before the current
                    // element's row is written and is cleared only by the order-change check at
                    // the end of the loop, so its value depends on array order. Example: two items
                    // of 700 and 300 in one order give 700 on the first row and 1000 on the
                    // second.
                    double _iTotalPaymentAmount = 0;
                    // Maps each package number to the delivery fee taken from the first element
                    // that carries it. Package numbers are treated as exact, case-sensitive
                    // strings.
                    Dictionary<string, double> dicDeliveryFeeAmount = new Dictionary<string, double>();
                    // Set once after the first pass and only read afterwards. Because it is one
                    // number for the whole response, rows from different orders in the same
                    // response show the same p_deliveryFeeAmount whenever this total is positive.
                    double _iTotalDeliveryFeeAmount = 0;

                    // First pass over every element, before any row is built. It records one
                    // delivery fee per package number, so the total is known in advance and can be
                    // written on every row. Only the first element seen for a package supplies
                    // that package's fee. Later elements with the same package number are ignored
                    // even if their fee differs.
                    for (int i = 0; i < tokens.Length; i++)
                    {
                        // Only productOrder.packageNumber and productOrder.deliveryFeeAmount are
                        // read from the element in this pass. Every other key is left for the
                        // second pass.
                        JToken element = tokens[i];
                        // An element without productOrder.packageNumber adds nothing to the total,
                        // even when it carries a deliveryFeeAmount. Example: fees of 3000 under
                        // P1, 3000 again under P1, and 1000 with no package number give a
                        // dictionary with one entry and a total of 3000.
                        if (element.SelectToken("productOrder.packageNumber") != null && dicDeliveryFeeAmount.ContainsKey((string)element.SelectToken("productOrder.packageNumber")) == false)
                        {
                            // The deliveryFeeAmount cast runs whenever packageNumber is present.
                            // If a fee is missing there, the cast throws and the catch ends the
                            // method before any row exists.
                            dicDeliveryFeeAmount[(string)element.SelectToken("productOrder.packageNumber")] = (double)element.SelectToken("productOrder.deliveryFeeAmount");
                        }
                    }

                    // The sum covers every package in the whole response, not just the current
                    // order. Example: packages P1 (3000, shared by two items) and P2 (2500) give
                    // 5500. That 5500 is later written on every row, whatever order the row
                    // belongs to.
                    _iTotalDeliveryFeeAmount += dicDeliveryFeeAmount.Values.Sum();

                    // Second pass, which builds the rows. An index loop is needed instead of
                    // foreach because the look-ahead reads tokens[i + 1].
                    for (int i = 0; i < tokens.Length; i++)
                    {
                        // The same token objects the first pass read. Nothing changed them in
                        // between, so package numbers and fees seen here match those already in
                        // the dictionary.
                        JToken element = tokens[i];

                        // Looks one element ahead so the check at the end of the loop knows
                        // whether the next element continues the same order. The last element has
                        // no next one, so _sOrderId keeps the value set on the previous pass,
                        // which is this element's own id.
                        if (i < tokens.Length - 1)
                        {
                            // If the next element has no order.orderId, the string cast of the
                            // missing token gives null. _sOrderId then becomes null, and the check
                            // at the end of this iteration clears the running sum unless the
                            // current element also lacks an order id.
                            _sOrderId = (string)tokens[i + 1].SelectToken("order.orderId");
                            // The running total includes the current element before its row is
                            // written. Each row of an order therefore carries the sum up to and
                            // including itself, and only the order's last row holds the full order
                            // total. A missing totalPaymentAmount makes this cast throw, and the
                            // row is never built.
                            _iTotalPaymentAmount += (double)element.SelectToken("productOrder.totalPaymentAmount");
                        }
                        else
                        {
                            // Same accumulation for the final element, which has no successor to
                            // peek at. When the response holds a single element, _sOrderId stays
                            // empty, and the check at the end of the loop simply clears a sum
                            // nobody reads again.
                            _iTotalPaymentAmount += (double)element.SelectToken("productOrder.totalPaymentAmount");
                        }

                        // Cleared for each element so a previous element's sections cannot cause a
                        // row here. A row is created only if at least one of the six sections
                        // below exists. An element with none of them still takes part in the
                        // payment sum and the order-id check.
                        vResultFlag = false;

                        // cancel
                        if (element.SelectToken("cancel") != null)
                        {
                            // Only the presence of the key is tested. An empty cancel object still
                            // sets the flag and leads to a row.
                            vResultFlag = true;
                        }

                        // delivery
                        if (element.SelectToken("delivery") != null)
                        {
                            // The six checks are independent ifs, not an else-if chain, and each
                            // can only set the flag to true. An element carrying several sections
                            // therefore still yields exactly one row, not one per section.
                            vResultFlag = true;
                        }

                        // exchange
                        if (element.SelectToken("exchange") != null)
                        {
                            // exchange and return are tested separately and have their own e_ and
                            // r_ columns, so one row can hold values from both.
                            vResultFlag = true;
                        }

                        // order
                        if (element.SelectToken("order") != null)
                        {
                            // An element whose order section is present but empty still sets the
                            // flag. Its o_ columns then stay at their schema defaults, because
                            // each column below is written only when its own key resolves.
                            vResultFlag = true;
                        }

                        // productOrder
                        if (element.SelectToken("productOrder") != null)
                        {
                            // By this point productOrder.totalPaymentAmount has already been cast
                            // for this element, and that cast throws when the key is missing. Any
                            // element that reaches this check therefore has a productOrder
                            // section, and the flag is set here.
                            vResultFlag = true;
                        }

                        // return
                        if (element.SelectToken("return") != null)
                        {
                            // return is the last of the six checks. The order of the checks has no
                            // effect, since each one only sets the flag.
                            vResultFlag = true;
                        }


                        // Rows are added in array order, one per qualifying element. The sequence
                        // of rows inside an order matters, because only the last row of each order
                        // carries the full payment total.
                        if (vResultFlag)
                        {
                            // NewRow gives a detached row with the copied schema's columns at
                            // their default values. Every assignment below goes to this detached
                            // row by column name, and a name the schema lacks throws at that
                            // assignment.
                            DataRow drTable = _dtTable.NewRow();

                            // The four sale and order index columns are set to empty strings here,
                            // and nothing later in this method writes them again. Every row leaves
                            // this method with them empty.
                            drTable["sale_midx"] = string.Empty;
                            drTable["sale_seq"] = string.Empty;
                            drTable["ord_midx"] = string.Empty;
                            drTable["ord_seq"] = string.Empty;
                            // New rows always start with this status value in both status columns.
                            // The identifier, product-code and quantity columns start empty or 0
                            // and are not filled from the response here.
                            drTable["sale_trans"] = "미처리";
                            // Both status columns get the same literal, so on a new row they
                            // always start equal, whatever the response holds.
                            drTable["order_trans"] = "미처리";
                            drTable["detail_pcode"] = string.Empty;
                            drTable["detail_pname"] = string.Empty;
                            drTable["detail_pnorm"] = string.Empty;
                            // A plain int 0 is assigned here. How it is stored depends on the
                            // column type defined in the copied schema.
                            drTable["detail_tax_type"] = 0;
                            drTable["packqty"] = 0;
                            drTable["bowlpackqty"] = 0;

                            #region cancel

                            // Each section writes only the keys present in the response. Absent
                            // keys leave the column at its default value. For an unset DataRow
                            // column, that is whatever the schema's default is.
                            if (element.SelectToken("cancel") != null)
                            {
                                // Each cancel key is copied only when its own path resolves, so a
                                // partial cancel section fills only the matching c_ columns. A
                                // JSON null under a string key still passes the presence check;
                                // the cast then yields null, and that null is what gets assigned.
                                if (element.SelectToken("cancel.cancelApprovalDate") != null)
                                {
                                    drTable["c_cancelApprovalDate"] = (string)element.SelectToken("cancel.cancelApprovalDate");
                                }
                                // A JSON null under this key passes the presence check and then
                                // fails the DateTime cast, which ends the method. Text that cannot
                                // be read as a date fails the same way.
                                if (element.SelectToken("cancel.cancelCompletedDate") != null)
                                {
                                    // Json.NET reads ISO-like date strings as dates by default,
                                    // which is why this DateTime cast works. The value is stored
                                    // as text with seconds. Other date fields here are copied as
                                    // raw strings, so columns in this table hold dates in
                                    // different shapes.
                                    drTable["c_cancelCompletedDate"] = string.Format("{0:yyyy-MM-dd HH:mm:ss}", (DateTime)element.SelectToken("cancel.cancelCompletedDate"));
                                }
                                // The detailed reason and the short reason go into separate
                                // columns. When one of them is missing, the other is not used to
                                // fill it.
                                if (element.SelectToken("cancel.cancelDetailedReason") != null)
                                {
                                    drTable["c_cancelDetailedReason"] = (string)element.SelectToken("cancel.cancelDetailedReason");
                                }
                                if (element.SelectToken("cancel.cancelReason") != null)
                                {
                                    drTable["c_cancelReason"] = (string)element.SelectToken("cancel.cancelReason");
                                }
                                // The same key name appears in the exchange and return sections,
                                // and each section writes its own prefixed column. A row carrying
                                // both cancel and return keeps both request dates side by side.
                                if (element.SelectToken("cancel.claimRequestDate") != null)
                                {
                                    drTable["c_claimRequestDate"] = (string)element.SelectToken("cancel.claimRequestDate");
                                }
                                // c_claimStatus is kept apart from p_claimStatus, which comes from
                                // productOrder. This method neither compares nor reconciles the
                                // two.
                                if (element.SelectToken("cancel.claimStatus") != null)
                                {
                                    drTable["c_claimStatus"] = (string)element.SelectToken("cancel.claimStatus");
                                }
                                if (element.SelectToken("cancel.refundExpectedDate") != null)
                                {
                                    drTable["c_refundExpectedDate"] = (string)element.SelectToken("cancel.refundExpectedDate");
                                }
                                // Refund standby fields also exist in the return section, where
                                // they go into r_ columns. The cancel and return sets are written
                                // independently, and neither overwrites the other.
                                if (element.SelectToken("cancel.refundStandbyReason") != null)
                                {
                                    drTable["c_refundStandbyReason"] = (string)element.SelectToken("cancel.refundStandbyReason");
                                }
                                if (element.SelectToken("cancel.refundStandbyStatus") != null)
                                {
                                    drTable["c_refundStandbyStatus"] = (string)element.SelectToken("cancel.refundStandbyStatus");
                                }
                                // requestChannel also appears under exchange and return. Each
                                // section writes its own column, so on one row the three values
                                // can differ.
                                if (element.SelectToken("cancel.requestChannel") != null)
                                {
                                    drTable["c_requestChannel"] = (string)element.SelectToken("cancel.requestChannel");
                                }
                            }

                            #endregion

                            #region delivery

                            // Delivery fields are copied one to one. Only the dates are
                            // reformatted.
                            if (element.SelectToken("delivery") != null)
                            {
                                // string.Format uses the current culture here, and in a custom
                                // format the colon stands for that culture's time separator. No
                                // offset is written, so zone information from the source does not
                                // appear in the column.
                                if (element.SelectToken("delivery.deliveredDate") != null)
                                {
                                    // Stored with a time part.
                                    drTable["d_deliveredDate"] = string.Format("{0:yyyy-MM-dd HH:mm:ss}", (DateTime)element.SelectToken("delivery.deliveredDate"));
                                }
                                // The company value is copied exactly as given. No lookup or
                                // mapping of company values happens in this method.
                                if (element.SelectToken("delivery.deliveryCompany") != null)
                                {
                                    drTable["d_deliveryCompany"] = (string)element.SelectToken("delivery.deliveryCompany");
                                }
                                if (element.SelectToken("delivery.deliveryMethod") != null)
                                {
                                    drTable["d_deliveryMethod"] = (string)element.SelectToken("delivery.deliveryMethod");
                                }
                                // d_deliveryStatus is taken only from the delivery section. It is
                                // unrelated to p_productOrderStatus or p_placeOrderStatus, which
                                // productOrder supplies further down.
                                if (element.SelectToken("delivery.deliveryStatus") != null)
                                {
                                    drTable["d_deliveryStatus"] = (string)element.SelectToken("delivery.deliveryStatus");
                                }
                                if (element.SelectToken("delivery.isWrongTrackingNumber") != null)
                                {
                                    // An explicit bool cast. A non-boolean value here throws and
                                    // ends parsing through the catch.
                                    drTable["d_isWrongTrackingNumber"] = (bool)element.SelectToken("delivery.isWrongTrackingNumber");
                                }
                                // A JSON null under this key passes the presence check and then
                                // fails the DateTime cast. When the cast succeeds, the hour,
                                // minute and second are dropped from the stored text.
                                if (element.SelectToken("delivery.pickupDate") != null)
                                {
                                    // Only the date part is kept.
                                    drTable["d_pickupDate"] = string.Format("{0:yyyy-MM-dd}", (DateTime)element.SelectToken("delivery.pickupDate"));
                                }
                                if (element.SelectToken("delivery.sendDate") != null)
                                {
                                    // Only the date part is kept, as with pickupDate.
                                    drTable["d_sendDate"] = string.Format("{0:yyyy-MM-dd}", (DateTime)element.SelectToken("delivery.sendDate"));
                                }
                                // A string cast also accepts a numeric JSON value and stores its
                                // text form. An object or array under this key makes the cast
                                // throw and ends the method.
                                if (element.SelectToken("delivery.trackingNumber") != null)
                                {
                                    drTable["d_trackingNumber"] = (string)element.SelectToken("delivery.trackingNumber");
                                }
                                // Taken through a string cast, so this date is not run through the
                                // DateTime formatting applied to d_deliveredDate.
                                if (element.SelectToken("delivery.wrongTrackingNumberRegisteredDate") != null)
                                {
                                    drTable["d_wrongTrackingNumberRegisteredDate"] = (string)element.SelectToken("delivery.wrongTrackingNumberRegisteredDate");
                                }
                                if (element.SelectToken("delivery.wrongTrackingNumberType") != null)
                                {
                                    drTable["d_wrongTrackingNumberType"] = (string)element.SelectToken("delivery.wrongTrackingNumberType");
                                }
                            }

                            #endregion

                            #region exchange

                            // Exchange addresses go into e_col_* columns for the collect address
                            // and e_return_* columns for the return-receive address.
                            if (element.SelectToken("exchange") != null)
                            {
                                if (element.SelectToken("exchange.claimDeliveryFeeDemandAmount") != null)
                                {
                                    // Amounts are cast to double. A JSON null or non-numeric value
                                    // under a present key makes the cast throw, and the catch then
                                    // ends the method.
                                    drTable["e_claimDeliveryFeeDemandAmount"] = (double)element.SelectToken("exchange.claimDeliveryFeeDemandAmount");
                                }
                                // PayMeans and PayMethod are two separate keys with two columns.
                                // Both are copied when present, and a missing one is not filled
                                // from the other.
                                if (element.SelectToken("exchange.claimDeliveryFeePayMeans") != null)
                                {
                                    drTable["e_claimDeliveryFeePayMeans"] = (string)element.SelectToken("exchange.claimDeliveryFeePayMeans");
                                }
                                if (element.SelectToken("exchange.claimDeliveryFeePayMethod") != null)
                                {
                                    drTable["e_claimDeliveryFeePayMethod"] = (string)element.SelectToken("exchange.claimDeliveryFeePayMethod");
                                }
                                if (element.SelectToken("exchange.claimRequestDate") != null)
                                {
                                    drTable["e_claimRequestDate"] = (string)element.SelectToken("exchange.claimRequestDate");
                                }
                                if (element.SelectToken("exchange.claimStatus") != null)
                                {
                                    drTable["e_claimStatus"] = (string)element.SelectToken("exchange.claimStatus");
                                }
                                // Nested keys are resolved with dotted paths. If collectAddress is
                                // absent, every one of these lookups returns null and all e_col_
                                // columns keep their defaults without any error.
                                if (element.SelectToken("exchange.collectAddress.addressType") != null)
                                {
                                    drTable["e_col_addressType"] = (string)element.SelectToken("exchange.collectAddress.addressType");
                                }
                                if (element.SelectToken("exchange.collectAddress.baseAddress") != null)
                                {
                                    drTable["e_col_baseAddress"] = (string)element.SelectToken("exchange.collectAddress.baseAddress");
                                }
                                if (element.SelectToken("exchange.collectAddress.city") != null)
                                {
                                    drTable["e_col_city"] = (string)element.SelectToken("exchange.collectAddress.city");
                                }
                                if (element.SelectToken("exchange.collectAddress.country") != null)
                                {
                                    drTable["e_col_country"] = (string)element.SelectToken("exchange.collectAddress.country");
                                }
                                if (element.SelectToken("exchange.collectAddress.detailedAddress") != null)
                                {
                                    drTable["e_col_detailedAddress"] = (string)element.SelectToken("exchange.collectAddress.detailedAddress");
                                }
                                if (element.SelectToken("exchange.collectAddress.name") != null)
                                {
                                    drTable["e_col_name"] = (string)element.SelectToken("exchange.collectAddress.name");
                                }
                                if (element.SelectToken("exchange.collectAddress.state") != null)
                                {
                                    drTable["e_col_state"] = (string)element.SelectToken("exchange.collectAddress.state");
                                }
                                if (element.SelectToken("exchange.collectAddress.tel1") != null)
                                {
                                    // tel1 and tel2 are copied independently, and tel2 is never
                                    // filled from tel1. A collect address with one number leaves
                                    // the other column at its default.
                                    drTable["e_col_tel1"] = (string)element.SelectToken("exchange.collectAddress.tel1");
                                }
                                if (element.SelectToken("exchange.collectAddress.tel2") != null)
                                {
                                    drTable["e_col_tel2"] = (string)element.SelectToken("exchange.collectAddress.tel2");
                                }
                                if (element.SelectToken("exchange.collectAddress.zipCode") != null)
                                {
                                    drTable["e_col_zipCode"] = (string)element.SelectToken("exchange.collectAddress.zipCode");
                                }
                                if (element.SelectToken("exchange.collectAddress.isRoadNameAddress") != null)
                                {
                                    // Road-name flags are stored as booleans. Other address fields
                                    // are stored as strings.
                                    drTable["e_col_isRoadNameAddress"] = (bool)element.SelectToken("exchange.collectAddress.isRoadNameAddress");
                                }
                                // Unlike the DateTime-formatted delivery dates, exchange dates
                                // such as this one go through plain string casts, so this method
                                // gives them no common shape.
                                if (element.SelectToken("exchange.collectCompletedDate") != null)
                                {
                                    drTable["e_collectCompletedDate"] = (string)element.SelectToken("exchange.collectCompletedDate");
                                }
                                if (element.SelectToken("exchange.collectDeliveryCompany") != null)
                                {
                                    drTable["e_collectDeliveryCompany"] = (string)element.SelectToken("exchange.collectDeliveryCompany");
                                }
                                if (element.SelectToken("exchange.collectDeliveryMethod") != null)
                                {
                                    drTable["e_collectDeliveryMethod"] = (string)element.SelectToken("exchange.collectDeliveryMethod");
                                }
                                if (element.SelectToken("exchange.collectStatus") != null)
                                {
                                    drTable["e_collectStatus"] = (string)element.SelectToken("exchange.collectStatus");
                                }
                                // A numeric tracking value would be stored as its text form by the
                                // string cast. An object or array here throws.
                                if (element.SelectToken("exchange.collectTrackingNumber") != null)
                                {
                                    drTable["e_collectTrackingNumber"] = (string)element.SelectToken("exchange.collectTrackingNumber");
                                }
                                // Exchange fee amounts are stored per row only. None of them feeds
                                // the delivery fee total or the running payment sum.
                                if (element.SelectToken("exchange.etcFeeDemandAmount") != null)
                                {
                                    drTable["e_etcFeeDemandAmount"] = (double)element.SelectToken("exchange.etcFeeDemandAmount");
                                }
                                if (element.SelectToken("exchange.etcFeePayMeans") != null)
                                {
                                    drTable["e_etcFeePayMeans"] = (string)element.SelectToken("exchange.etcFeePayMeans");
                                }
                                if (element.SelectToken("exchange.etcFeePayMethod") != null)
                                {
                                    drTable["e_etcFeePayMethod"] = (string)element.SelectToken("exchange.etcFeePayMethod");
                                }
                                if (element.SelectToken("exchange.exchangeDetailedReason") != null)
                                {
                                    drTable["e_exchangeDetailedReason"] = (string)element.SelectToken("exchange.exchangeDetailedReason");
                                }
                                if (element.SelectToken("exchange.exchangeReason") != null)
                                {
                                    drTable["e_exchangeReason"] = (string)element.SelectToken("exchange.exchangeReason");
                                }
                                // Holdback detailed reason, reason and status are separate
                                // columns. A status without a reason leaves the reason columns at
                                // their defaults.
                                if (element.SelectToken("exchange.holdbackDetailedReason") != null)
                                {
                                    drTable["e_holdbackDetailedReason"] = (string)element.SelectToken("exchange.holdbackDetailedReason");
                                }
                                if (element.SelectToken("exchange.holdbackReason") != null)
                                {
                                    drTable["e_holdbackReason"] = (string)element.SelectToken("exchange.holdbackReason");
                                }
                                if (element.SelectToken("exchange.holdbackStatus") != null)
                                {
                                    drTable["e_holdbackStatus"] = (string)element.SelectToken("exchange.holdbackStatus");
                                }
                                // The reDelivery keys fill their own e_reDelivery columns. They do
                                // not touch the d_ columns written from the delivery section, so a
                                // row can hold two sets of shipping details.
                                if (element.SelectToken("exchange.reDeliveryMethod") != null)
                                {
                                    drTable["e_reDeliveryMethod"] = (string)element.SelectToken("exchange.reDeliveryMethod");
                                }
                                if (element.SelectToken("exchange.reDeliveryStatus") != null)
                                {
                                    drTable["e_reDeliveryStatus"] = (string)element.SelectToken("exchange.reDeliveryStatus");
                                }
                                if (element.SelectToken("exchange.reDeliveryCompany") != null)
                                {
                                    drTable["e_reDeliveryCompany"] = (string)element.SelectToken("exchange.reDeliveryCompany");
                                }
                                if (element.SelectToken("exchange.reDeliveryTrackingNumber") != null)
                                {
                                    drTable["e_reDeliveryTrackingNumber"] = (string)element.SelectToken("exchange.reDeliveryTrackingNumber");
                                }
                                if (element.SelectToken("exchange.requestChannel") != null)
                                {
                                    drTable["e_requestChannel"] = (string)element.SelectToken("exchange.requestChannel");
                                }
                                // The return-receive address of an exchange goes into e_return_
                                // columns. This prefix differs from the r_r_ columns used for the
                                // return section's own receive address.
                                if (element.SelectToken("exchange.returnReceiveAddress.addressType") != null)
                                {
                                    drTable["e_return_addressType"] = (string)element.SelectToken("exchange.returnReceiveAddress.addressType");
                                }
                                if (element.SelectToken("exchange.returnReceiveAddress.baseAddress") != null)
                                {
                                    drTable["e_return_baseAddress"] = (string)element.SelectToken("exchange.returnReceiveAddress.baseAddress");
                                }
                                if (element.SelectToken("exchange.returnReceiveAddress.city") != null)
                                {
                                    drTable["e_return_city"] = (string)element.SelectToken("exchange.returnReceiveAddress.city");
                                }
                                if (element.SelectToken("exchange.returnReceiveAddress.country") != null)
                                {
                                    drTable["e_return_country"] = (string)element.SelectToken("exchange.returnReceiveAddress.country");
                                }
                                if (element.SelectToken("exchange.returnReceiveAddress.detailedAddress") != null)
                                {
                                    drTable["e_return_detailedAddress"] = (string)element.SelectToken("exchange.returnReceiveAddress.detailedAddress");
                                }
                                if (element.SelectToken("exchange.returnReceiveAddress.name") != null)
                                {
                                    drTable["e_return_name"] = (string)element.SelectToken("exchange.returnReceiveAddress.name");
                                }
                                if (element.SelectToken("exchange.returnReceiveAddress.state") != null)
                                {
                                    drTable["e_return_state"] = (string)element.SelectToken("exchange.returnReceiveAddress.state");
                                }
                                if (element.SelectToken("exchange.returnReceiveAddress.tel1") != null)
                                {
                                    drTable["e_return_tel1"] = (string)element.SelectToken("exchange.returnReceiveAddress.tel1");
                                }
                                if (element.SelectToken("exchange.returnReceiveAddress.tel2") != null)
                                {
                                    drTable["e_return_tel2"] = (string)element.SelectToken("exchange.returnReceiveAddress.tel2");
                                }
                                if (element.SelectToken("exchange.returnReceiveAddress.zipCode") != null)
                                {
                                    drTable["e_return_zipCode"] = (string)element.SelectToken("exchange.returnReceiveAddress.zipCode");
                                }
                                // Like the collect-address flag, this is a bool cast. A JSON null
                                // under this key passes the presence check and then throws.
                                if (element.SelectToken("exchange.returnReceiveAddress.isRoadNameAddress") != null)
                                {
                                    drTable["e_return_isRoadNameAddress"] = (bool)element.SelectToken("exchange.returnReceiveAddress.isRoadNameAddress");
                                }
                                // The holdback configuration and release details are four
                                // independent strings. A release date without a releaser is
                                // accepted and leaves e_holdbackReleaser at its default.
                                if (element.SelectToken("exchange.holdbackConfigDate") != null)
                                {
                                    drTable["e_holdbackConfigDate"] = (string)element.SelectToken("exchange.holdbackConfigDate");
                                }
                                if (element.SelectToken("exchange.holdbackConfigurer") != null)
                                {
                                    drTable["e_holdbackConfigurer"] = (string)element.SelectToken("exchange.holdbackConfigurer");
                                }
                                if (element.SelectToken("exchange.holdbackReleaseDate") != null)
                                {
                                    drTable["e_holdbackReleaseDate"] = (string)element.SelectToken("exchange.holdbackReleaseDate");
                                }
                                if (element.SelectToken("exchange.holdbackReleaser") != null)
                                {
                                    drTable["e_holdbackReleaser"] = (string)element.SelectToken("exchange.holdbackReleaser");
                                }
                                // A string cast only accepts scalar values. If this key holds an
                                // array or an object, the cast throws and the whole method ends.
                                if (element.SelectToken("exchange.claimDeliveryFeeProductOrderIds") != null)
                                {
                                    drTable["e_claimDeliveryFeeProductOrderIds"] = (string)element.SelectToken("exchange.claimDeliveryFeeProductOrderIds");
                                }
                                if (element.SelectToken("exchange.reDeliveryOperationDate") != null)
                                {
                                    drTable["e_reDeliveryOperationDate"] = (string)element.SelectToken("exchange.reDeliveryOperationDate");
                                }
                                // The discount and remote-area charge are copied as given. This
                                // method neither subtracts the discount from any other amount nor
                                // adds the charge to the delivery fee total.
                                if (element.SelectToken("exchange.claimDeliveryFeeDiscountAmount") != null)
                                {
                                    drTable["e_claimDeliveryFeeDiscountAmount"] = (double)element.SelectToken("exchange.claimDeliveryFeeDiscountAmount");
                                }
                                if (element.SelectToken("exchange.remoteAreaCostChargeAmount") != null)
                                {
                                    drTable["e_remoteAreaCostChargeAmount"] = (double)element.SelectToken("exchange.remoteAreaCostChargeAmount");
                                }
                            }

                            #endregion

                            #region order

                            // Order-level values are repeated on every row of the same order,
                            // because each element carries its own copy of the order section.
                            if (element.SelectToken("order") != null)
                            {
                                // The order payment breakdown is copied onto each row of the
                                // order. None of these amounts enters _iTotalPaymentAmount, which
                                // sums productOrder.totalPaymentAmount only.
                                if (element.SelectToken("order.chargeAmountPaymentAmount") != null)
                                {
                                    drTable["o_chargeAmountPaymentAmount"] = (double)element.SelectToken("order.chargeAmountPaymentAmount");
                                }
                                if (element.SelectToken("order.checkoutAccumulationPaymentAmount") != null)
                                {
                                    drTable["o_checkoutAccumulationPaymentAmount"] = (double)element.SelectToken("order.checkoutAccumulationPaymentAmount");
                                }
                                if (element.SelectToken("order.generalPaymentAmount") != null)
                                {
                                    drTable["o_generalPaymentAmount"] = (double)element.SelectToken("order.generalPaymentAmount");
                                }
                                if (element.SelectToken("order.naverMileagePaymentAmount") != null)
                                {
                                    drTable["o_naverMileagePaymentAmount"] = (double)element.SelectToken("order.naverMileagePaymentAmount");
                                }
                                // Copied through a string cast, while o_paymentDate below is
                                // reformatted. A reader of both columns meets two shapes.
                                if (element.SelectToken("order.orderDate") != null)
                                {
                                    drTable["o_orderDate"] = (string)element.SelectToken("order.orderDate");
                                }
                                if (element.SelectToken("order.orderDiscountAmount") != null)
                                {
                                    drTable["o_orderDiscountAmount"] = (double)element.SelectToken("order.orderDiscountAmount");
                                }
                                // Read from the same token that the order-change check at the end
                                // of the loop compares against. o_orderId on a row and the value
                                // that decides the payment reset therefore come from one place.
                                if (element.SelectToken("order.orderId") != null)
                                {
                                    drTable["o_orderId"] = (string)element.SelectToken("order.orderId");
                                }
                                if (element.SelectToken("order.ordererId") != null)
                                {
                                    drTable["o_ordererId"] = (string)element.SelectToken("order.ordererId");
                                }
                                // Orderer name and telephone are copied unchanged. No trimming,
                                // masking or validation happens in this method.
                                if (element.SelectToken("order.ordererName") != null)
                                {
                                    drTable["o_ordererName"] = (string)element.SelectToken("order.ordererName");
                                }
                                if (element.SelectToken("order.ordererTel") != null)
                                {
                                    drTable["o_ordererTel"] = (string)element.SelectToken("order.ordererTel");
                                }
                                if (element.SelectToken("order.paymentDate") != null)
                                {
                                    // Stored in the same full date-and-time shape as
                                    // cancelCompletedDate. orderDate and paymentDueDate are kept
                                    // as raw strings.
                                    drTable["o_paymentDate"] = string.Format("{0:yyyy-MM-dd HH:mm:ss}", (DateTime)element.SelectToken("order.paymentDate"));
                                }
                                if (element.SelectToken("order.paymentDueDate") != null)
                                {
                                    drTable["o_paymentDueDate"] = (string)element.SelectToken("order.paymentDueDate");
                                }
                                if (element.SelectToken("order.paymentMeans") != null)
                                {
                                    drTable["o_paymentMeans"] = (string)element.SelectToken("order.paymentMeans");
                                }
                                if (element.SelectToken("order.isDeliveryMemoParticularInput") != null)
                                {
                                    // This field is read as a string, so a JSON boolean arrives in
                                    // its text form rather than as a bool.
                                    drTable["o_isDeliveryMemoParticularInput"] = (string)element.SelectToken("order.isDeliveryMemoParticularInput");
                                }
                                if (element.SelectToken("order.payLocationType") != null)
                                {
                                    drTable["o_payLocationType"] = (string)element.SelectToken("order.payLocationType");
                                }
                                // ordererNo is read with a string cast, so a numeric JSON value
                                // arrives as text rather than as a number.
                                if (element.SelectToken("order.ordererNo") != null)
                                {
                                    drTable["o_ordererNo"] = (string)element.SelectToken("order.ordererNo");
                                }
                                // Read as a double like the other payment amounts. A JSON null
                                // here passes the presence check and then throws in the cast.
                                if (element.SelectToken("order.payLaterPaymentAmount") != null)
                                {
                                    drTable["o_payLaterPaymentAmount"] = (double)element.SelectToken("order.payLaterPaymentAmount");
                                }
                            }

                            #endregion

                            #region productOrder

                            // The productOrder section supplies most row data, including the
                            // package number and payment amount used by the totals outside this
                            // block.
                            if (element.SelectToken("productOrder") != null)
                            {
                                // Copied whenever productOrder has it, whichever claim section is
                                // present. A row can hold a claim status here even when cancel,
                                // exchange and return are all absent.
                                if (element.SelectToken("productOrder.claimStatus") != null)
                                {
                                    drTable["p_claimStatus"] = (string)element.SelectToken("productOrder.claimStatus");
                                }
                                if (element.SelectToken("productOrder.claimType") != null)
                                {
                                    drTable["p_claimType"] = (string)element.SelectToken("productOrder.claimType");
                                }
                                // Reformatted with the date-only pattern. A null or unreadable
                                // value fails the DateTime cast and ends the method.
                                if (element.SelectToken("productOrder.decisionDate") != null)
                                {
                                    // Only the date part is kept.
                                    drTable["p_decisionDate"] = string.Format("{0:yyyy-MM-dd}", (DateTime)element.SelectToken("productOrder.decisionDate"));
                                }
                                if (element.SelectToken("productOrder.delayedDispatchDetailedReason") != null)
                                {
                                    drTable["p_delayedDispatchDetailedReason"] = (string)element.SelectToken("productOrder.delayedDispatchDetailedReason");
                                }
                                if (element.SelectToken("productOrder.delayedDispatchReason") != null)
                                {
                                    drTable["p_delayedDispatchReason"] = (string)element.SelectToken("productOrder.delayedDispatchReason");
                                }
                                // The delivery discount is copied on its own. It is not subtracted
                                // from p_deliveryFeeAmount, which may later be replaced by the
                                // response-wide total.
                                if (element.SelectToken("productOrder.deliveryDiscountAmount") != null)
                                {
                                    drTable["p_deliveryDiscountAmount"] = (double)element.SelectToken("productOrder.deliveryDiscountAmount");
                                }
                                if (element.SelectToken("productOrder.deliveryFeeAmount") != null)
                                {
                                    // Holds the item's own fee only until the package total check
                                    // below. That check replaces this value whenever the total is
                                    // positive.
                                    drTable["p_deliveryFeeAmount"] = (double)element.SelectToken("productOrder.deliveryFeeAmount");
                                }
                                if (element.SelectToken("productOrder.deliveryPolicyType") != null)
                                {
                                    drTable["p_deliveryPolicyType"] = (string)element.SelectToken("productOrder.deliveryPolicyType");
                                }
                                if (element.SelectToken("productOrder.expectedDeliveryMethod") != null)
                                {
                                    drTable["p_expectedDeliveryMethod"] = (string)element.SelectToken("productOrder.expectedDeliveryMethod");
                                }
                                // freeGift must be a scalar for the string cast to work. An object
                                // or array here throws.
                                if (element.SelectToken("productOrder.freeGift") != null)
                                {
                                    drTable["p_freeGift"] = (string)element.SelectToken("productOrder.freeGift");
                                }
                                if (element.SelectToken("productOrder.mallId") != null)
                                {
                                    drTable["p_mallId"] = (string)element.SelectToken("productOrder.mallId");
                                }
                                // The option code is taken from optionCode only when productClass
                                // and optionCode are both present. It is not set when productClass
                                // equals the literal in the condition below.
                                if (element.SelectToken("productOrder.productClass") != null && element.SelectToken("productOrder.optionCode") != null)
                                {
                                    // The comparison is exact and case-sensitive. Example: a
                                    // productClass with some other value and an optionCode of X123
                                    // writes X123, while a productClass equal to the literal
                                    // leaves p_optionCode at its default.
                                    if ((string)element.SelectToken("productOrder.productClass") != "옵션상품")
                                    {
                                        drTable["p_optionCode"] = (string)element.SelectToken("productOrder.optionCode");
                                    }
                                }
                                else if ((string)element.SelectToken("productOrder.productClass") == "조합형옵션상품" || (string)element.SelectToken("productOrder.productClass") == "추가구성상품")
                                {
                                    // The guard checks productId, while the value written comes
                                    // from itemNo. A missing itemNo therefore writes null into
                                    // p_optionCode.
                                    if (element.SelectToken("productOrder.productId") != null)
                                    {
                                        // The else-if around this branch runs only when
                                        // productClass or optionCode is missing. With productClass
                                        // missing, the string cast gives null and matches neither
                                        // literal, so nothing is written. With optionCode missing
                                        // and productClass equal to one of the two literals, the
                                        // option code comes from itemNo.
                                        drTable["p_optionCode"] = (string)element.SelectToken("productOrder.itemNo");
                                    }
                                }
                                // The option price is stored per row and does not feed any total
                                // in this method.
                                if (element.SelectToken("productOrder.optionPrice") != null)
                                {
                                    drTable["p_optionPrice"] = (double)element.SelectToken("productOrder.optionPrice");
                                }
                                // p_packageNumber names the package that the first pass already
                                // entered in the dictionary, with the fee of the first element
                                // that carried this number.
                                if (element.SelectToken("productOrder.packageNumber") != null)
                                {
                                    drTable["p_packageNumber"] = (string)element.SelectToken("productOrder.packageNumber");

                                    // The total at line 43 was fixed before this loop began. Keys
                                    // already exist for every package seen in the first pass.
                                    // Entries added here therefore do not change the delivery fee
                                    // written on any row.
                                    if (dicDeliveryFeeAmount.ContainsKey((string)element.SelectToken("productOrder.packageNumber")) == false)
                                    {
                                        dicDeliveryFeeAmount[(string)element.SelectToken("productOrder.packageNumber")] = (double)element.SelectToken("productOrder.deliveryFeeAmount");
                                    }
                                }
                                if (element.SelectToken("productOrder.placeOrderDate") != null)
                                {
                                    drTable["p_placeOrderDate"] = (string)element.SelectToken("productOrder.placeOrderDate");
                                }
                                if (element.SelectToken("productOrder.placeOrderStatus") != null)
                                {
                                    drTable["p_placeOrderStatus"] = (string)element.SelectToken("productOrder.placeOrderStatus");
                                }
                                // Written from the same key that chose the option-code branch
                                // above, so p_productClass shows which rule set p_optionCode.
                                if (element.SelectToken("productOrder.productClass") != null)
                                {
                                    drTable["p_productClass"] = (string)element.SelectToken("productOrder.productClass");
                                }
                                if (element.SelectToken("productOrder.productDiscountAmount") != null)
                                {
                                    drTable["p_productDiscountAmount"] = (double)element.SelectToken("productOrder.productDiscountAmount");
                                }
                                // productId decides whether the itemNo branch above writes
                                // p_optionCode, and it is also copied here as its own column.
                                if (element.SelectToken("productOrder.productId") != null)
                                {
                                    drTable["p_productId"] = (string)element.SelectToken("productOrder.productId");
                                }
                                if (element.SelectToken("productOrder.productName") != null)
                                {
                                    drTable["p_productName"] = (string)element.SelectToken("productOrder.productName");
                                }
                                if (element.SelectToken("productOrder.productOption") != null)
                                {
                                    drTable["p_productOption"] = (string)element.SelectToken("productOrder.productOption");
                                }
                                // productOrderId is copied as text. This method does not use it
                                // for grouping, which depends on the order id alone.
                                if (element.SelectToken("productOrder.productOrderId") != null)
                                {
                                    drTable["p_productOrderId"] = (string)element.SelectToken("productOrder.productOrderId");
                                }
                                if (element.SelectToken("productOrder.productOrderStatus") != null)
                                {
                                    drTable["p_productOrderStatus"] = (string)element.SelectToken("productOrder.productOrderStatus");
                                }
                                if (element.SelectToken("productOrder.quantity") != null)
                                {
                                    // Quantity is stored as a double, matching how the other
                                    // numeric fields in this method are read.
                                    drTable["p_quantity"] = (double)element.SelectToken("productOrder.quantity");
                                }
                                // sectionDeliveryFee is stored as read and does not join the
                                // package fee total, which uses deliveryFeeAmount only.
                                if (element.SelectToken("productOrder.sectionDeliveryFee") != null)
                                {
                                    drTable["p_sectionDeliveryFee"] = (double)element.SelectToken("productOrder.sectionDeliveryFee");
                                }
                                if (element.SelectToken("productOrder.sellerProductCode") != null)
                                {
                                    drTable["p_sellerProductCode"] = (string)element.SelectToken("productOrder.sellerProductCode");
                                }
                                if (element.SelectToken("productOrder.originalProductId") != null)
                                {
                                    drTable["p_originalProductId"] = (string)element.SelectToken("productOrder.originalProductId");
                                }
                                if (element.SelectToken("productOrder.merchantChannelId") != null)
                                {
                                    drTable["p_merchantChannelId"] = (string)element.SelectToken("productOrder.merchantChannelId");
                                }
                                // Shipping address parts go into p_s_ columns, and each one is
                                // checked on its own path. A missing shippingAddress leaves all of
                                // them at their defaults without error.
                                if (element.SelectToken("productOrder.shippingAddress.addressType") != null)
                                {
                                    drTable["p_s_addressType"] = (string)element.SelectToken("productOrder.shippingAddress.addressType");
                                }
                                if (element.SelectToken("productOrder.shippingAddress.baseAddress") != null)
                                {
                                    drTable["p_s_baseAddress"] = (string)element.SelectToken("productOrder.shippingAddress.baseAddress");
                                }
                                if (element.SelectToken("productOrder.shippingAddress.city") != null)
                                {
                                    drTable["p_s_city"] = (string)element.SelectToken("productOrder.shippingAddress.city");
                                }
                                if (element.SelectToken("productOrder.shippingAddress.country") != null)
                                {
                                    drTable["p_s_country"] = (string)element.SelectToken("productOrder.shippingAddress.country");
                                }
                                if (element.SelectToken("productOrder.shippingAddress.detailedAddress") != null)
                                {
                                    drTable["p_s_detailedAddress"] = (string)element.SelectToken("productOrder.shippingAddress.detailedAddress");
                                }
                                if (element.SelectToken("productOrder.shippingAddress.name") != null)
                                {
                                    drTable["p_s_name"] = (string)element.SelectToken("productOrder.shippingAddress.name");
                                }
                                if (element.SelectToken("productOrder.shippingAddress.state") != null)
                                {
                                    drTable["p_s_state"] = (string)element.SelectToken("productOrder.shippingAddress.state");
                                }
                                if (element.SelectToken("productOrder.shippingAddress.tel1") != null)
                                {
                                    drTable["p_s_tel1"] = (string)element.SelectToken("productOrder.shippingAddress.tel1");
                                }
                                if (element.SelectToken("productOrder.shippingAddress.tel2") != null)
                                {
                                    drTable["p_s_tel2"] = (string)element.SelectToken("productOrder.shippingAddress.tel2");
                                }
                                if (element.SelectToken("productOrder.shippingAddress.zipCode") != null)
                                {
                                    drTable["p_s_zipCode"] = (string)element.SelectToken("productOrder.shippingAddress.zipCode");
                                }
                                // A bool cast like the other road-name flags. A JSON null here
                                // passes the presence check and then throws.
                                if (element.SelectToken("productOrder.shippingAddress.isRoadNameAddress") != null)
                                {
                                    drTable["p_s_isRoadNameAddress"] = (bool)element.SelectToken("productOrder.shippingAddress.isRoadNameAddress");
                                }
                                // Pickup and entry details are plain strings, copied only when
                                // their own key is present.
                                if (element.SelectToken("productOrder.shippingAddress.pickupLocationType") != null)
                                {
                                    drTable["p_s_pickupLocationType"] = (string)element.SelectToken("productOrder.shippingAddress.pickupLocationType");
                                }
                                if (element.SelectToken("productOrder.shippingAddress.pickupLocationContent") != null)
                                {
                                    drTable["p_s_pickupLocationContent"] = (string)element.SelectToken("productOrder.shippingAddress.pickupLocationContent");
                                }
                                if (element.SelectToken("productOrder.shippingAddress.entryMethod") != null)
                                {
                                    drTable["p_s_entryMethod"] = (string)element.SelectToken("productOrder.shippingAddress.entryMethod");
                                }
                                if (element.SelectToken("productOrder.shippingAddress.entryMethodContent") != null)
                                {
                                    drTable["p_s_entryMethodContent"] = (string)element.SelectToken("productOrder.shippingAddress.entryMethodContent");
                                }
                                // shippingDueDate goes through a string cast, not through the
                                // DateTime formatting used for p_decisionDate.
                                if (element.SelectToken("productOrder.shippingDueDate") != null)
                                {
                                    drTable["p_shippingDueDate"] = (string)element.SelectToken("productOrder.shippingDueDate");
                                }
                                if (element.SelectToken("productOrder.shippingFeeType") != null)
                                {
                                    drTable["p_shippingFeeType"] = (string)element.SelectToken("productOrder.shippingFeeType");
                                }
                                if (element.SelectToken("productOrder.shippingMemo") != null)
                                {
                                    drTable["p_shippingMemo"] = (string)element.SelectToken("productOrder.shippingMemo");
                                }
                                // takingAddress fields use the p_t_ prefix and follow the same
                                // per-key rules as the shipping address above.
                                if (element.SelectToken("productOrder.takingAddress.addressType") != null)
                                {
                                    drTable["p_t_addressType"] = (string)element.SelectToken("productOrder.takingAddress.addressType");
                                }
                                if (element.SelectToken("productOrder.takingAddress.baseAddress") != null)
                                {
                                    drTable["p_t_baseAddress"] = (string)element.SelectToken("productOrder.takingAddress.baseAddress");
                                }
                                if (element.SelectToken("productOrder.takingAddress.city") != null)
                                {
                                    drTable["p_t_city"] = (string)element.SelectToken("productOrder.takingAddress.city");
                                }
                                if (element.SelectToken("productOrder.takingAddress.country") != null)
                                {
                                    drTable["p_t_country"] = (string)element.SelectToken("productOrder.takingAddress.country");
                                }
                                if (element.SelectToken("productOrder.takingAddress.detailedAddress") != null)
                                {
                                    drTable["p_t_detailedAddress"] = (string)element.SelectToken("productOrder.takingAddress.detailedAddress");
                                }
                                if (element.SelectToken("productOrder.takingAddress.name") != null)
                                {
                                    drTable["p_t_name"] = (string)element.SelectToken("productOrder.takingAddress.name");
                                }
                                if (element.SelectToken("productOrder.takingAddress.state") != null)
                                {
                                    drTable["p_t_state"] = (string)element.SelectToken("productOrder.takingAddress.state");
                                }
                                if (element.SelectToken("productOrder.takingAddress.tel1") != null)
                                {
                                    drTable["p_t_tel1"] = (string)element.SelectToken("productOrder.takingAddress.tel1");
                                }
                                if (element.SelectToken("productOrder.takingAddress.tel2") != null)
                                {
                                    drTable["p_t_tel2"] = (string)element.SelectToken("productOrder.takingAddress.tel2");
                                }
                                if (element.SelectToken("productOrder.takingAddress.zipCode") != null)
                                {
                                    drTable["p_t_zipCode"] = (string)element.SelectToken("productOrder.takingAddress.zipCode");
                                }
                                if (element.SelectToken("productOrder.takingAddress.isRoadNameAddress") != null)
                                {
                                    drTable["p_t_isRoadNameAddress"] = (bool)element.SelectToken("productOrder.takingAddress.isRoadNameAddress");
                                }
                                if (element.SelectToken("productOrder.totalPaymentAmount") != null)
                                {
                                    // The same running sum is assigned again unconditionally after
                                    // all sections are read.
                                    drTable["p_totalPaymentAmount"] = _iTotalPaymentAmount;
                                }
                                // totalProductAmount is copied per item and, unlike
                                // totalPaymentAmount, is not added up across the order. Example:
                                // two items of 1500 each show 1500 on both rows, while their
                                // payment amounts show a growing sum.
                                if (element.SelectToken("productOrder.totalProductAmount") != null)
                                {
                                    drTable["p_totalProductAmount"] = (double)element.SelectToken("productOrder.totalProductAmount");
                                }
                                if (element.SelectToken("productOrder.unitPrice") != null)
                                {
                                    drTable["p_unitPrice"] = (double)element.SelectToken("productOrder.unitPrice");
                                }
                                if (element.SelectToken("productOrder.sellerBurdenDiscountAmount") != null)
                                {
                                    drTable["p_sellerBurdenDiscountAmount"] = (double)element.SelectToken("productOrder.sellerBurdenDiscountAmount");
                                }
                                if (element.SelectToken("productOrder.commissionRatingType") != null)
                                {
                                    drTable["p_commissionRatingType"] = (string)element.SelectToken("productOrder.commissionRatingType");
                                }
                                if (element.SelectToken("productOrder.commissionPrePayStatus") != null)
                                {
                                    drTable["p_commissionPrePayStatus"] = (string)element.SelectToken("productOrder.commissionPrePayStatus");
                                }
                                // Commission and settlement amounts are stored per item as
                                // doubles. Nothing here adds them up or checks them against the
                                // payment amount.
                                if (element.SelectToken("productOrder.paymentCommission") != null)
                                {
                                    drTable["p_paymentCommission"] = (double)element.SelectToken("productOrder.paymentCommission");
                                }
                                if (element.SelectToken("productOrder.saleCommission") != null)
                                {
                                    drTable["p_saleCommission"] = (double)element.SelectToken("productOrder.saleCommission");
                                }
                                if (element.SelectToken("productOrder.expectedSettlementAmount") != null)
                                {
                                    drTable["p_expectedSettlementAmount"] = (double)element.SelectToken("productOrder.expectedSettlementAmount");
                                }
                                if (element.SelectToken("productOrder.inflowPath") != null)
                                {
                                    drTable["p_inflowPath"] = (string)element.SelectToken("productOrder.inflowPath");
                                }
                                // itemNo is copied here for every element that has it, apart from
                                // its possible use as p_optionCode above.
                                if (element.SelectToken("productOrder.itemNo") != null)
                                {
                                    drTable["p_itemNo"] = (string)element.SelectToken("productOrder.itemNo");
                                }
                                if (element.SelectToken("productOrder.optionManageCode") != null)
                                {
                                    drTable["p_optionManageCode"] = (string)element.SelectToken("productOrder.optionManageCode");
                                }
                                if (element.SelectToken("productOrder.sellerCustomCode1") != null)
                                {
                                    drTable["p_sellerCustomCode1"] = (string)element.SelectToken("productOrder.sellerCustomCode1");
                                }
                                if (element.SelectToken("productOrder.sellerCustomCode2") != null)
                                {
                                    drTable["p_sellerCustomCode2"] = (string)element.SelectToken("productOrder.sellerCustomCode2");
                                }
                                if (element.SelectToken("productOrder.claimId") != null)
                                {
                                    drTable["p_claimId"] = (string)element.SelectToken("productOrder.claimId");
                                }
                                if (element.SelectToken("productOrder.channelCommission") != null)
                                {
                                    drTable["p_channelCommission"] = (double)element.SelectToken("productOrder.channelCommission");
                                }
                                if (element.SelectToken("productOrder.individualCustomUniqueCode") != null)
                                {
                                    drTable["p_individualCustomUniqueCode"] = (string)element.SelectToken("productOrder.individualCustomUniqueCode");
                                }
                                // Each discount split below goes into a column named after its
                                // key. Nothing sums them or checks them against
                                // p_productDiscountAmount.
                                if (element.SelectToken("productOrder.productImediateDiscountAmount") != null)
                                {
                                    drTable["p_productImediateDiscountAmount"] = (double)element.SelectToken("productOrder.productImediateDiscountAmount");
                                }
                                if (element.SelectToken("productOrder.productProductDiscountAmount") != null)
                                {
                                    drTable["p_productProductDiscountAmount"] = (double)element.SelectToken("productOrder.productProductDiscountAmount");
                                }
                                if (element.SelectToken("productOrder.productMultiplePurchaseDiscountAmount") != null)
                                {
                                    drTable["p_productMultiplePurchaseDiscountAmount"] = (double)element.SelectToken("productOrder.productMultiplePurchaseDiscountAmount");
                                }
                                if (element.SelectToken("productOrder.sellerBurdenImediateDiscountAmount") != null)
                                {
                                    drTable["p_sellerBurdenImediateDiscountAmount"] = (double)element.SelectToken("productOrder.sellerBurdenImediateDiscountAmount");
                                }
                                if (element.SelectToken("productOrder.sellerBurdenProductDiscountAmount") != null)
                                {
                                    drTable["p_sellerBurdenProductDiscountAmount"] = (double)element.SelectToken("productOrder.sellerBurdenProductDiscountAmount");
                                }
                                if (element.SelectToken("productOrder.sellerBurdenMultiplePurchaseDiscountAmount") != null)
                                {
                                    drTable["p_sellerBurdenMultiplePurchaseDiscountAmount"] = (double)element.SelectToken("productOrder.sellerBurdenMultiplePurchaseDiscountAmount");
                                }
                                if (element.SelectToken("productOrder.knowledgeShoppingSellingInterlockCommission") != null)
                                {
                                    drTable["p_knowledgeShoppingSellingInterlockCommission"] = (double)element.SelectToken("productOrder.knowledgeShoppingSellingInterlockCommission");
                                }
                                if (element.SelectToken("productOrder.giftReceivingStatus") != null)
                                {
                                    drTable["p_giftReceivingStatus"] = (string)element.SelectToken("productOrder.giftReceivingStatus");
                                }
                                if (element.SelectToken("productOrder.sellerBurdenStoreDiscountAmount") != null)
                                {
                                    drTable["p_sellerBurdenStoreDiscountAmount"] = (double)element.SelectToken("productOrder.sellerBurdenStoreDiscountAmount");
                                }
                                if (element.SelectToken("productOrder.sellerBurdenMultiplePurchaseDiscountType") != null)
                                {
                                    drTable["p_sellerBurdenMultiplePurchaseDiscountType"] = (string)element.SelectToken("productOrder.sellerBurdenMultiplePurchaseDiscountType");
                                }
                                if (element.SelectToken("productOrder.logisticsCompanyId") != null)
                                {
                                    drTable["p_logisticsCompanyId"] = (string)element.SelectToken("productOrder.logisticsCompanyId");
                                }
                                if (element.SelectToken("productOrder.logisticsCenterId") != null)
                                {
                                    drTable["p_logisticsCenterId"] = (string)element.SelectToken("productOrder.logisticsCenterId");
                                }
                                // Requested-delivery details use the p_h_ prefix. Region, date,
                                // time and change details are strings, and additionalFee is the
                                // only one read as a number.
                                if (element.SelectToken("productOrder.hopeDelivery.region") != null)
                                {
                                    drTable["p_h_region"] = (string)element.SelectToken("productOrder.hopeDelivery.region");
                                }
                                if (element.SelectToken("productOrder.hopeDelivery.additionalFee") != null)
                                {
                                    // additionalFee is not added to the delivery fee total. A JSON
                                    // null here passes the presence check and then throws in the
                                    // double cast.
                                    drTable["p_h_additionalFee"] = (double)element.SelectToken("productOrder.hopeDelivery.additionalFee");
                                }
                                if (element.SelectToken("productOrder.hopeDelivery.hopeDeliveryYmd") != null)
                                {
                                    drTable["p_h_hopeDeliveryYmd"] = (string)element.SelectToken("productOrder.hopeDelivery.hopeDeliveryYmd");
                                }
                                if (element.SelectToken("productOrder.hopeDelivery.hopeDeliveryHm") != null)
                                {
                                    drTable["p_h_hopeDeliveryHm"] = (string)element.SelectToken("productOrder.hopeDelivery.hopeDeliveryHm");
                                }
                                if (element.SelectToken("productOrder.hopeDelivery.changeReason") != null)
                                {
                                    drTable["p_h_changeReason"] = (string)element.SelectToken("productOrder.hopeDelivery.changeReason");
                                }
                                if (element.SelectToken("productOrder.hopeDelivery.changer") != null)
                                {
                                    drTable["p_h_changer"] = (string)element.SelectToken("productOrder.hopeDelivery.changer");
                                }
                                // Copied through a string cast without reformatting, like most
                                // other date keys in this section.
                                if (element.SelectToken("productOrder.arrivalGuaranteeDate") != null)
                                {
                                    drTable["p_arrivalGuaranteeDate"] = (string)element.SelectToken("productOrder.arrivalGuaranteeDate");
                                }
                                if (element.SelectToken("productOrder.deliveryAttributeType") != null)
                                {
                                    drTable["p_deliveryAttributeType"] = (string)element.SelectToken("productOrder.deliveryAttributeType");
                                }
                            }

                            #endregion

                            #region return

                            // Return addresses go into r_c_* columns for the collect address and
                            // r_r_* columns for the receive address. These prefixes differ from
                            // the exchange columns.
                            if (element.SelectToken("return") != null)
                            {
                                // Return fee fields mirror the exchange ones but go into r_
                                // columns. A row with both sections keeps the two sets apart.
                                if (element.SelectToken("return.claimDeliveryFeeDemandAmount") != null)
                                {
                                    drTable["r_claimDeliveryFeeDemandAmount"] = (double)element.SelectToken("return.claimDeliveryFeeDemandAmount");
                                }
                                if (element.SelectToken("return.claimDeliveryFeePayMeans") != null)
                                {
                                    drTable["r_claimDeliveryFeePayMeans"] = (string)element.SelectToken("return.claimDeliveryFeePayMeans");
                                }
                                if (element.SelectToken("return.claimDeliveryFeePayMethod") != null)
                                {
                                    drTable["r_claimDeliveryFeePayMethod"] = (string)element.SelectToken("return.claimDeliveryFeePayMethod");
                                }
                                if (element.SelectToken("return.claimRequestDate") != null)
                                {
                                    drTable["r_claimRequestDate"] = (string)element.SelectToken("return.claimRequestDate");
                                }
                                if (element.SelectToken("return.claimStatus") != null)
                                {
                                    drTable["r_claimStatus"] = (string)element.SelectToken("return.claimStatus");
                                }
                                // The return's collect address uses the r_c_ prefix, not the
                                // e_col_ prefix of the exchange section.
                                if (element.SelectToken("return.collectAddress.addressType") != null)
                                {
                                    drTable["r_c_addressType"] = (string)element.SelectToken("return.collectAddress.addressType");
                                }
                                if (element.SelectToken("return.collectAddress.baseAddress") != null)
                                {
                                    drTable["r_c_baseAddress"] = (string)element.SelectToken("return.collectAddress.baseAddress");
                                }
                                if (element.SelectToken("return.collectAddress.city") != null)
                                {
                                    drTable["r_c_city"] = (string)element.SelectToken("return.collectAddress.city");
                                }
                                if (element.SelectToken("return.collectAddress.country") != null)
                                {
                                    drTable["r_c_country"] = (string)element.SelectToken("return.collectAddress.country");
                                }
                                if (element.SelectToken("return.collectAddress.detailedAddress") != null)
                                {
                                    drTable["r_c_detailedAddress"] = (string)element.SelectToken("return.collectAddress.detailedAddress");
                                }
                                if (element.SelectToken("return.collectAddress.name") != null)
                                {
                                    drTable["r_c_name"] = (string)element.SelectToken("return.collectAddress.name");
                                }
                                if (element.SelectToken("return.collectAddress.state") != null)
                                {
                                    drTable["r_c_state"] = (string)element.SelectToken("return.collectAddress.state");
                                }
                                if (element.SelectToken("return.collectAddress.tel1") != null)
                                {
                                    drTable["r_c_tel1"] = (string)element.SelectToken("return.collectAddress.tel1");
                                }
                                if (element.SelectToken("return.collectAddress.tel2") != null)
                                {
                                    drTable["r_c_tel2"] = (string)element.SelectToken("return.collectAddress.tel2");
                                }
                                if (element.SelectToken("return.collectAddress.zipCode") != null)
                                {
                                    drTable["r_c_zipCode"] = (string)element.SelectToken("return.collectAddress.zipCode");
                                }
                                // A bool cast like the exchange address flags. A JSON null under
                                // this key passes the presence check and then throws.
                                if (element.SelectToken("return.collectAddress.isRoadNameAddress") != null)
                                {
                                    drTable["r_c_isRoadNameAddress"] = (bool)element.SelectToken("return.collectAddress.isRoadNameAddress");
                                }
                                // Return dates such as this one are string-cast, so this method
                                // gives them no common format.
                                if (element.SelectToken("return.collectCompletedDate") != null)
                                {
                                    drTable["r_collectCompletedDate"] = (string)element.SelectToken("return.collectCompletedDate");
                                }
                                if (element.SelectToken("return.collectDeliveryCompany") != null)
                                {
                                    drTable["r_collectDeliveryCompany"] = (string)element.SelectToken("return.collectDeliveryCompany");
                                }
                                if (element.SelectToken("return.collectDeliveryMethod") != null)
                                {
                                    drTable["r_collectDeliveryMethod"] = (string)element.SelectToken("return.collectDeliveryMethod");
                                }
                                if (element.SelectToken("return.collectStatus") != null)
                                {
                                    drTable["r_collectStatus"] = (string)element.SelectToken("return.collectStatus");
                                }
                                if (element.SelectToken("return.collectTrackingNumber") != null)
                                {
                                    drTable["r_collectTrackingNumber"] = (string)element.SelectToken("return.collectTrackingNumber");
                                }
                                if (element.SelectToken("return.etcFeeDemandAmount") != null)
                                {
                                    drTable["r_etcFeeDemandAmount"] = (double)element.SelectToken("return.etcFeeDemandAmount");
                                }
                                if (element.SelectToken("return.etcFeePayMeans") != null)
                                {
                                    drTable["r_etcFeePayMeans"] = (string)element.SelectToken("return.etcFeePayMeans");
                                }
                                if (element.SelectToken("return.etcFeePayMethod") != null)
                                {
                                    drTable["r_etcFeePayMethod"] = (string)element.SelectToken("return.etcFeePayMethod");
                                }
                                if (element.SelectToken("return.holdbackDetailedReason") != null)
                                {
                                    drTable["r_holdbackDetailedReason"] = (string)element.SelectToken("return.holdbackDetailedReason");
                                }
                                if (element.SelectToken("return.holdbackReason") != null)
                                {
                                    drTable["r_holdbackReason"] = (string)element.SelectToken("return.holdbackReason");
                                }
                                if (element.SelectToken("return.holdbackStatus") != null)
                                {
                                    drTable["r_holdbackStatus"] = (string)element.SelectToken("return.holdbackStatus");
                                }
                                // The refund fields here fill r_ columns, while the same keys
                                // under cancel fill c_ columns. Neither set overwrites the other.
                                if (element.SelectToken("return.refundExpectedDate") != null)
                                {
                                    drTable["r_refundExpectedDate"] = (string)element.SelectToken("return.refundExpectedDate");
                                }
                                if (element.SelectToken("return.refundStandbyReason") != null)
                                {
                                    drTable["r_refundStandbyReason"] = (string)element.SelectToken("return.refundStandbyReason");
                                }
                                if (element.SelectToken("return.refundStandbyStatus") != null)
                                {
                                    drTable["r_refundStandbyStatus"] = (string)element.SelectToken("return.refundStandbyStatus");
                                }
                                if (element.SelectToken("return.requestChannel") != null)
                                {
                                    drTable["r_requestChannel"] = (string)element.SelectToken("return.requestChannel");
                                }
                                // The detailed and short return reasons are separate columns, just
                                // as in the cancel and exchange sections.
                                if (element.SelectToken("return.returnDetailedReason") != null)
                                {
                                    drTable["r_returnDetailedReason"] = (string)element.SelectToken("return.returnDetailedReason");
                                }
                                if (element.SelectToken("return.returnReason") != null)
                                {
                                    drTable["r_returnReason"] = (string)element.SelectToken("return.returnReason");
                                }
                                // r_r_ holds the return's receive address. The exchange's
                                // equivalent goes into e_return_.
                                if (element.SelectToken("return.returnReceiveAddress.addressType") != null)
                                {
                                    drTable["r_r_addressType"] = (string)element.SelectToken("return.returnReceiveAddress.addressType");
                                }
                                if (element.SelectToken("return.returnReceiveAddress.baseAddress") != null)
                                {
                                    drTable["r_r_baseAddress"] = (string)element.SelectToken("return.returnReceiveAddress.baseAddress");
                                }
                                if (element.SelectToken("return.returnReceiveAddress.city") != null)
                                {
                                    drTable["r_r_city"] = (string)element.SelectToken("return.returnReceiveAddress.city");
                                }
                                if (element.SelectToken("return.returnReceiveAddress.country") != null)
                                {
                                    drTable["r_r_country"] = (string)element.SelectToken("return.returnReceiveAddress.country");
                                }
                                if (element.SelectToken("return.returnReceiveAddress.detailedAddress") != null)
                                {
                                    drTable["r_r_detailedAddress"] = (string)element.SelectToken("return.returnReceiveAddress.detailedAddress");
                                }
                                if (element.SelectToken("return.returnReceiveAddress.name") != null)
                                {
                                    drTable["r_r_name"] = (string)element.SelectToken("return.returnReceiveAddress.name");
                                }
                                if (element.SelectToken("return.returnReceiveAddress.state") != null)
                                {
                                    drTable["r_r_state"] = (string)element.SelectToken("return.returnReceiveAddress.state");
                                }
                                if (element.SelectToken("return.returnReceiveAddress.tel1") != null)
                                {
                                    drTable["r_r_tel1"] = (string)element.SelectToken("return.returnReceiveAddress.tel1");
                                }
                                if (element.SelectToken("return.returnReceiveAddress.tel2") != null)
                                {
                                    drTable["r_r_tel2"] = (string)element.SelectToken("return.returnReceiveAddress.tel2");
                                }
                                if (element.SelectToken("return.returnReceiveAddress.zipCode") != null)
                                {
                                    drTable["r_r_zipCode"] = (string)element.SelectToken("return.returnReceiveAddress.zipCode");
                                }
                                if (element.SelectToken("return.returnReceiveAddress.isRoadNameAddress") != null)
                                {
                                    drTable["r_r_isRoadNameAddress"] = (bool)element.SelectToken("return.returnReceiveAddress.isRoadNameAddress");
                                }
                                // returnCompletedDate is string-cast, not reformatted, like the
                                // other return dates.
                                if (element.SelectToken("return.returnCompletedDate") != null)
                                {
                                    drTable["r_returnCompletedDate"] = (string)element.SelectToken("return.returnCompletedDate");
                                }
                                if (element.SelectToken("return.holdbackConfigDate") != null)
                                {
                                    drTable["r_holdbackConfigDate"] = (string)element.SelectToken("return.holdbackConfigDate");
                                }
                                if (element.SelectToken("return.holdbackConfigurer") != null)
                                {
                                    drTable["r_holdbackConfigurer"] = (string)element.SelectToken("return.holdbackConfigurer");
                                }
                                if (element.SelectToken("return.holdbackReleaseDate") != null)
                                {
                                    drTable["r_holdbackReleaseDate"] = (string)element.SelectToken("return.holdbackReleaseDate");
                                }
                                if (element.SelectToken("return.holdbackReleaser") != null)
                                {
                                    drTable["r_holdbackReleaser"] = (string)element.SelectToken("return.holdbackReleaser");
                                }
                                // The string cast accepts only scalar values. An array or object
                                // under this key throws and ends the method.
                                if (element.SelectToken("return.claimDeliveryFeeProductOrderIds") != null)
                                {
                                    drTable["r_claimDeliveryFeeProductOrderIds"] = (string)element.SelectToken("return.claimDeliveryFeeProductOrderIds");
                                }
                                if (element.SelectToken("return.claimDeliveryFeeDiscountAmount") != null)
                                {
                                    drTable["r_claimDeliveryFeeDiscountAmount"] = (double)element.SelectToken("return.claimDeliveryFeeDiscountAmount");
                                }
                                if (element.SelectToken("return.remoteAreaCostChargeAmount") != null)
                                {
                                    drTable["r_remoteAreaCostChargeAmount"] = (double)element.SelectToken("return.remoteAreaCostChargeAmount");
                                }
                            }

                            #endregion

                            // Overrides the row's own deliveryFeeAmount with the response-wide
                            // package total, but only when that total is above zero. When every
                            // package fee is 0, or no element has a package number, the row keeps
                            // its per-item value from the productOrder section.
                            if (dicDeliveryFeeAmount.Count > 0 && _iTotalDeliveryFeeAmount > 0)
                            {
                                // Example: packages with fees of 0 and 2500 give a total of 2500,
                                // so every row shows 2500, including rows of the package whose own
                                // fee is 0. Only when every package fee is 0 does a row keep the
                                // value read from its own element.
                                drTable["p_deliveryFeeAmount"] = _iTotalDeliveryFeeAmount;
                            }

                            // Written unconditionally, so p_totalPaymentAmount always ends up as
                            // the running order sum. This holds even when the productOrder section
                            // or its totalPaymentAmount is absent.
                            drTable["p_totalPaymentAmount"] = _iTotalPaymentAmount;

                            // The row joins the table only after all sections are written. An
                            // exception while a row is being filled therefore leaves that row out
                            // completely.
                            _dtTable.Rows.Add(drTable);
                        }

                        // This reset is what makes payment totals per order. _sOrderId holds the
                        // next element's order id. If the next element belongs to another order,
                        // the running sum is cleared before that element is read. This only works
                        // when elements of one order sit next to each other in the array. Example:
                        // A:1000, A:2000, B:500 gives rows of 1000, 3000 and 500.
                        if (_sOrderId != (string)element.SelectToken("order.orderId"))
                        {
                            // Example of the adjacency rule: A:1000, B:500, A:2000 gives rows of
                            // 1000, 500 and 2000, because B separates the two A items and the sum
                            // is cleared twice. On the last element _sOrderId already equals its
                            // own id, so this branch is skipped there, which changes nothing
                            // because no element follows.
                            _iTotalPaymentAmount = 0;
                        }
                    }
                }
            }
            catch
            {
                // A bare throw rethrows the same exception object with its original stack trace,
                // whereas throwing the caught variable would reset that trace.
                throw;
            }
        }
    }
}

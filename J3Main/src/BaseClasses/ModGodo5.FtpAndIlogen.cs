/*
 * Opens the FTP session used for the XML transfer, and turns a table of order-detail rows into a
 * delivery table with one parcel row per shipment. isFtpConnection builds the shared m_UtilFtp
 * client and fills m_sFtpPath_Head and m_sFtpPath, creating the two nested remote directories when
 * they are absent. DelFtpXml reads m_UtilFtp and m_sFtpPath, so it depends on an earlier
 * successful isFtpConnection. ilogen_DeliveryTrans_Godo5 works in two passes. The first pass folds
 * consecutive rows that share an order, an invoice number and an invoicenum into one row, carrying
 * a ';'-joined detail_sno list and a summarized goods name. The second pass maps each folded row
 * onto the schema from GetGodo5ilogenDeliveryEmptyTable, adding sender, receiver, freight type,
 * regional surcharge flags and branch data.
 */
using System;
using System.Data;
using MjLib;

using Newtonsoft.Json;
using System.Windows.Documents;
using System.Net.Http;
using System.Windows;

namespace J3Main.BaseClasses
{
    public static partial class ModGodo5
    {
        #region - Ftp 연결 **
        /// <summary>
        /// Returns true once the server answers and both directory levels have been checked or
        /// created. Each call replaces m_UtilFtp with a new FtpUtils built from the m_sFtp*
        /// connection fields, so later helpers use the client from the most recent call. On failure
        /// it shows a message box itself and returns false, leaving m_sFtpPath_Head and m_sFtpPath
        /// as they were before the call.
        /// </summary>
        private static bool isFtpConnection()
        {
            //connection
            string ErrMsg = J3Main.Properties.Resources.Str03720;

            m_UtilFtp = new FtpUtils(m_sFtpServerIP, m_sFtpUserID, m_sFtpPassword, m_sFtpPort);
            // The outcome is kept in the shared m_bConnection field as well as deciding the branch
            // below.
            m_bConnection = m_UtilFtp.GetRequest_NoService(m_sFtpRemot, ref ErrMsg);

            // On failure the message box is the only report to the user; the caller sees only
            // false.
            if (m_bConnection == false)
            {
                MessageBox.Show("고도몰5 XML전송을 위한 FTP연결 실패\n잠시후 다시 시도하여 주십시오.", J3Main.Properties.Resources.Str01055);
                return false;
            }
            else
            {
                // The head path joins m_sFtpRemot and m_sFtpHead with no separator between them,
                // while the detail path below inserts '/' between head and detail, so any
                // separator after m_sFtpRemot has to come from the field values themselves.
                m_sFtpPath_Head = m_sFtpRemot + m_sFtpHead;
                // The head directory is checked and created before the detail directory because
                // the detail directory sits inside it; creating the detail directory first would
                // target a parent that may not exist yet.
                if (m_UtilFtp.CheckFtpDir(m_sFtpRemot, m_sFtpHead) == false)
                {
                    m_UtilFtp.MakeDir(m_sFtpPath_Head);
                }
                m_sFtpPath = m_sFtpRemot + m_sFtpHead + "/" + m_sFtpRemotDetail;
                // This check passes the head path and the relative name head + '/' + detail, in
                // the same way the first check passed the remote root and the head name.
                if (m_UtilFtp.CheckFtpDir(m_sFtpPath_Head, m_sFtpHead + "/" + m_sFtpRemotDetail) == false)
                {
                    m_UtilFtp.MakeDir(m_sFtpPath);
                }

                return true;
            }
        }
        #endregion

        #region - Ftp XML파일 삭제 **
        /// <summary>
        /// Deletes _sFileName from the directory prepared by isFtpConnection, but only when the
        /// existence check finds it there. Any exception from building the paths, from the check or
        /// from the delete is caught and dropped, so the caller gets no signal about whether the
        /// file was removed.
        /// </summary>
        private static void DelFtpXml(string _sFileName)
        {
            try
            {
                // Two paths are built from the same parts: the '/'-joined one is used for the
                // existence check, and the '\\'-joined one is what DeleteFTP receives.
                string local_FileSource = m_sFtpPath + "\\" + _sFileName;
                string sFilePath = m_sFtpPath + "/" + _sFileName;

                if (m_UtilFtp.IsFTPFileExsit(sFilePath) == true)
                {
                    m_UtilFtp.DeleteFTP(local_FileSource);
                }
            }
            catch { }
        }
        #endregion

        #region - iLogen 택배입력용 Table 만들기 **
        /// <summary>
        /// Fills _outTable with the delivery table and returns true. It returns false, with
        /// _outTable left null, when the input yields no grouped rows, as with an empty _MainTable.
        /// The input must contain every column copied below. Rows of one shipment must be adjacent,
        /// because grouping compares each row only with the row before it. Example: three rows of
        /// order A sharing detail_invoiceNo and invoicenum, with goods G1, G2, G3 and detail_sno
        /// 11, 12, 13, become one row with goodsNm "G1 외 2건" and detail_sno_temp "11;12;13".
        /// </summary>
        public static bool ilogen_DeliveryTrans_Godo5(DataTable _MainTable, out DataTable _outTable)
        {
            // orderNo and invoice_Orderno hold the previous row's orderNo and detail_invoiceNo.
            // Both start empty, so the first row opens a group unless both of its values are empty
            // too.
            string orderNo = string.Empty;
            string orderNo_2 = string.Empty;
            // invoiceNum_2 is the invoicenum of the last row that opened an output row; within the
            // same order and invoice, a change of invoicenum starts another output row.
            string invoiceNum = string.Empty;
            string invoiceNum_2 = string.Empty;
            // orderNo_sno, detail_goodsNm_Temp and nCnt_Goods accumulate the open group: the
            // ';'-joined detail_sno list, the first goods name, and how many further rows were
            // folded in. They are written into the last modTable row when the group closes, and
            // then reset.
            string orderNo_sno = string.Empty;
            string invoice_Orderno = string.Empty;
            string invoiceNo = string.Empty;
            string detail_goodsNm_Temp = string.Empty;
            int nCnt_Goods = 0;
            int nCnt_OrderNo = 0;
            string rcvCustAddr1_Temp = string.Empty;

            // An out parameter must be assigned on every path; it stays null whenever false is
            // returned.
            _outTable = null;

            // Clone copies only the schema, so modTable starts empty with the same columns as the
            // input.
            DataTable modTable = _MainTable.Clone();
            // These two columns hold the folded values; Add throws DuplicateNameException if the
            // input already has a column with either name.
            modTable.Columns.Add(new System.Data.DataColumn("detail_sno_temp", typeof(System.String)));
            modTable.Columns.Add(new System.Data.DataColumn("goodscnt", typeof(System.Int32)));

            // First pass: rows are read in the order given, and nothing here sorts them.
            for (nCnt_OrderNo = 0; nCnt_OrderNo < _MainTable.Rows.Count; nCnt_OrderNo++)
            {
                DataRow rowData = _MainTable.Rows[nCnt_OrderNo];

                orderNo_2 = rowData["orderNo"].ToString();
                invoiceNo = rowData["detail_invoiceNo"].ToString();

                // An orderNo or detail_invoiceNo that differs from the previous row opens a new
                // group, whatever the invoicenum.
                if (orderNo_2 != orderNo || invoice_Orderno != invoiceNo)
                {
                    // Clearing invoiceNum_2 makes the check below true whenever this row's
                    // invoicenum is non-empty.
                    invoiceNum_2 = string.Empty;

                    invoiceNum = rowData["invoicenum"].ToString();
                    if (invoiceNum != invoiceNum_2)
                    {                                        
                        // Closing the previous group: its sno list, summary name and count go into
                        // the most recently added modTable row, which is the row that opened that
                        // group.
                        if (orderNo_sno != "")
                        {
                            modTable.Rows[modTable.Rows.Count - 1]["detail_sno_temp"] = orderNo_sno;
                            orderNo_sno = string.Empty;

                            if (nCnt_Goods > 0)
                            {
                                // The suffix is added only when at least one more row was folded
                                // in, so a single-item group keeps its plain name. goodscnt is
                                // nCnt_Goods + 1 because nCnt_Goods does not count the opening
                                // row: name G1 with nCnt_Goods 2 becomes "G1 외 2건" with goodscnt
                                // 3.
                                detail_goodsNm_Temp = detail_goodsNm_Temp + " 외 " + nCnt_Goods.ToString() + "건";
                            }
                            modTable.Rows[modTable.Rows.Count - 1]["detail_goodsNm"] = detail_goodsNm_Temp;
                            modTable.Rows[modTable.Rows.Count - 1]["goodscnt"] = nCnt_Goods + 1;
                            detail_goodsNm_Temp = string.Empty;
                            nCnt_Goods = 0;
                        }
                        // The new output row copies the opening row's columns; later rows of the
                        // group contribute only their detail_sno and the count, not their other
                        // values.
                        DataRow addrow = modTable.NewRow();
                        addrow["orderNo"] = rowData["orderNo"];
                        addrow["mallSno"] = rowData["mallSno"];
                        addrow["memNo"] = rowData["memNo"];
                        addrow["apiOrderGoodsNo"] = rowData["apiOrderGoodsNo"];
                        addrow["orderStatus"] = rowData["orderStatus"];
                        addrow["orderStatusNm"] = rowData["orderStatusNm"];
                        addrow["orderIp"] = rowData["orderIp"];
                        addrow["orderChannelFl"] = rowData["orderChannelFl"];
                        addrow["orderChannelFlNm"] = rowData["orderChannelFlNm"];
                        addrow["orderTypeFl"] = rowData["orderTypeFl"];
                        addrow["orderTypeFlNm"] = rowData["orderTypeFlNm"];
                        addrow["orderEmail"] = rowData["orderEmail"];
                        addrow["orderGoodsNm"] = rowData["orderGoodsNm"];
                        addrow["orderGoodsCnt"] = rowData["orderGoodsCnt"];
                        addrow["settlePrice"] = rowData["settlePrice"];
                        addrow["taxSupplyPrice"] = rowData["taxSupplyPrice"];
                        addrow["taxVatPrice"] = rowData["taxVatPrice"];
                        addrow["taxFreePrice"] = rowData["taxFreePrice"];
                        addrow["realTaxSupplyPrice"] = rowData["realTaxSupplyPrice"];
                        addrow["realTaxVatPrice"] = rowData["realTaxVatPrice"];
                        addrow["realTaxFreePrice"] = rowData["realTaxFreePrice"];
                        addrow["useMileage"] = rowData["useMileage"];
                        addrow["useDeposit"] = rowData["useDeposit"];
                        addrow["totalGoodsPrice"] = rowData["totalGoodsPrice"];
                        addrow["totalDeliveryCharge"] = rowData["totalDeliveryCharge"];
                        addrow["totalGoodsDcPrice"] = rowData["totalGoodsDcPrice"];
                        addrow["totalMemberDcPrice"] = rowData["totalMemberDcPrice"];
                        addrow["totalMemberOverlapDcPrice"] = rowData["totalMemberOverlapDcPrice"];
                        addrow["totalCouponGoodsDcPrice"] = rowData["totalCouponGoodsDcPrice"];
                        addrow["totalCouponOrderDcPrice"] = rowData["totalCouponOrderDcPrice"];
                        addrow["totalCouponDeliveryDcPrice"] = rowData["totalCouponDeliveryDcPrice"];
                        addrow["totalMileage"] = rowData["totalMileage"];
                        addrow["totalGoodsMileage"] = rowData["totalGoodsMileage"];
                        addrow["totalMemberMileage"] = rowData["totalMemberMileage"];
                        addrow["totalCouponGoodsMileage"] = rowData["totalCouponGoodsMileage"];
                        addrow["totalCouponOrderMileage"] = rowData["totalCouponOrderMileage"];
                        addrow["totalEnuriDcPrice"] = rowData["totalEnuriDcPrice"];
                        addrow["firstSaleFl"] = rowData["firstSaleFl"];
                        addrow["settleKind"] = rowData["settleKind"];
                        addrow["settleKindNm"] = rowData["settleKindNm"];
                        addrow["bankName"] = rowData["bankName"];
                        addrow["accountNumber"] = rowData["accountNumber"];
                        addrow["depositor"] = rowData["depositor"];
                        addrow["multiShippingFl"] = rowData["multiShippingFl"];
                        addrow["paymentDt"] = rowData["paymentDt"];
                        addrow["cancelDt"] = rowData["cancelDt"];
                        addrow["invoiceDt"] = rowData["invoiceDt"];
                        addrow["deliveryDt"] = rowData["deliveryDt"];
                        addrow["deliveryCompleteDt"] = rowData["deliveryCompleteDt"];
                        addrow["finishDt"] = rowData["finishDt"];
                        addrow["memId"] = rowData["memId"];
                        addrow["orderName"] = rowData["orderName"];
                        addrow["orderInfoEmail"] = rowData["orderInfoEmail"];
                        addrow["orderPhone"] = rowData["orderPhone"];
                        addrow["orderCellPhone"] = rowData["orderCellPhone"];
                        addrow["orderZipcode"] = rowData["orderZipcode"];
                        addrow["orderZonecode"] = rowData["orderZonecode"];
                        addrow["orderAddress"] = rowData["orderAddress"];
                        addrow["orderAddressSub"] = rowData["orderAddressSub"];
                        addrow["receiverName"] = rowData["receiverName"];
                        addrow["receiverPhone"] = rowData["receiverPhone"];
                        addrow["receiverCellPhone"] = rowData["receiverCellPhone"];
                        addrow["receiverZipcode"] = rowData["receiverZipcode"];
                        addrow["receiverZonecode"] = rowData["receiverZonecode"];
                        addrow["receiverAddress"] = rowData["receiverAddress"];
                        addrow["receiverAddressSub"] = rowData["receiverAddressSub"];
                        addrow["orderMemo"] = rowData["orderMemo"];
                        addrow["deliveryFixFl"] = rowData["deliveryFixFl"];
                        addrow["deliveryCollectFl"] = rowData["deliveryCollectFl"];
                        addrow["detail_sno"] = rowData["detail_sno"];
                        addrow["detail_type"] = rowData["detail_type"];
                        addrow["detail_orderStatus"] = rowData["detail_orderStatus"];
                        addrow["detail_orderStatusCode"] = rowData["detail_orderStatusCode"];
                        addrow["detail_invoiceCompanySno"] = rowData["detail_invoiceCompanySno"];
                        addrow["detail_invoiceCompany"] = rowData["detail_invoiceCompany"];
                        addrow["detail_invoiceNo"] = rowData["detail_invoiceNo"];
                        addrow["detail_goodsNo"] = rowData["detail_goodsNo"];
                        addrow["detail_goodsCd"] = rowData["detail_goodsCd"];
                        addrow["detail_optionSno"] = rowData["detail_optionSno"];
                        addrow["detail_goodsNm"] = rowData["detail_goodsNm"];
                        addrow["detail_optionNm"] = rowData["detail_optionNm"];
                        addrow["detail_goodsCnt"] = rowData["detail_goodsCnt"];
                        addrow["detail_goodsPrice"] = rowData["detail_goodsPrice"];
                        addrow["detail_optionPrice"] = rowData["detail_optionPrice"];
                        addrow["detail_optionTextPrice"] = rowData["detail_optionTextPrice"];
                        addrow["detail_goodsDcPrice"] = rowData["detail_goodsDcPrice"];
                        addrow["detail_memberDcPrice"] = rowData["detail_memberDcPrice"];
                        addrow["detail_memberOverlapDcPrice"] = rowData["detail_memberOverlapDcPrice"];
                        addrow["detail_couponGoodsDcPrice"] = rowData["detail_couponGoodsDcPrice"];
                        addrow["detail_goodsMileage"] = rowData["detail_goodsMileage"];
                        addrow["detail_memberMileage"] = rowData["detail_memberMileage"];
                        addrow["detail_couponGoodsMileage"] = rowData["detail_couponGoodsMileage"];
                        addrow["detail_enuri"] = rowData["detail_enuri"];
                        addrow["detail_cancelDt"] = rowData["detail_cancelDt"];
                        addrow["detail_paymentDt"] = rowData["detail_paymentDt"];
                        addrow["detail_invoiceDt"] = rowData["detail_invoiceDt"];
                        addrow["detail_deliveryDt"] = rowData["detail_deliveryDt"];
                        addrow["detail_deliveryCompleteDt"] = rowData["detail_deliveryCompleteDt"];
                        addrow["detail_finishDt"] = rowData["detail_finishDt"];
                        addrow["detail_pcode"] = rowData["detail_pcode"];
                        addrow["detail_pname"] = rowData["detail_pname"];
                        addrow["detail_pnorm"] = rowData["detail_pnorm"];
                        addrow["detail_tax_type"] = rowData["detail_tax_type"];
                        addrow["presentTitle"] = rowData["presentTitle"];
                        addrow["giftNo"] = rowData["giftNo"];
                        addrow["giftCd"] = rowData["giftCd"];
                        addrow["giftNm"] = rowData["giftNm"];
                        addrow["giftCnt"] = rowData["giftCnt"];
                        addrow["invoicenum"] = rowData["invoicenum"];
                        // packqty and bowlpackqty are copied only when a row opens a group through
                        // a new order or invoice; rows opened by an invoicenum change in the other
                        // branch leave these two columns unassigned.
                        addrow["packqty"] = rowData["packqty"];            // 포장건수
                        addrow["bowlpackqty"] = rowData["bowlpackqty"];    // 보울포장건수

                        // The opening row seeds the accumulators, so a group's sno list always
                        // starts with this row's detail_sno and its name is this row's goods name.
                        orderNo_sno = rowData["detail_sno"].ToString();
                        detail_goodsNm_Temp = rowData["detail_goodsNm"].ToString();

                        // The row is added before any later row is read, so 'Rows.Count - 1' in
                        // the closing steps refers to it.
                        modTable.Rows.Add(addrow);

                        invoiceNum_2 = invoiceNum;
                    }
                    // The previous-row keys are updated even when no output row was added, so the
                    // next row with the same order and invoice falls into the else branch.
                    orderNo = orderNo_2;
                    invoice_Orderno = invoiceNo;
                }
                else
                {
                    // Same order and invoice as the previous row: a new invoicenum splits the
                    // shipment into another output row; otherwise the row is folded into the open
                    // group.
                    invoiceNum = rowData["invoicenum"].ToString();
                    if (invoiceNum != invoiceNum_2)
                    {                        
                        // This is the same closing step as in the first branch, run before the new
                        // row is added.
                        if (orderNo_sno != "")
                        {
                            modTable.Rows[modTable.Rows.Count - 1]["detail_sno_temp"] = orderNo_sno;
                            orderNo_sno = string.Empty;

                            if (nCnt_Goods > 0)
                            {
                                detail_goodsNm_Temp = detail_goodsNm_Temp + " 외 " + nCnt_Goods.ToString() + "건";
                            }
                            modTable.Rows[modTable.Rows.Count - 1]["detail_goodsNm"] = detail_goodsNm_Temp;
                            modTable.Rows[modTable.Rows.Count - 1]["goodscnt"] = nCnt_Goods + 1;
                            detail_goodsNm_Temp = string.Empty;
                            nCnt_Goods = 0;
                        }
                        DataRow addrow = modTable.NewRow();
                        addrow["orderNo"] = rowData["orderNo"];
                        addrow["mallSno"] = rowData["mallSno"];
                        addrow["memNo"] = rowData["memNo"];
                        addrow["apiOrderGoodsNo"] = rowData["apiOrderGoodsNo"];
                        addrow["orderStatus"] = rowData["orderStatus"];
                        addrow["orderStatusNm"] = rowData["orderStatusNm"];
                        addrow["orderIp"] = rowData["orderIp"];
                        addrow["orderChannelFl"] = rowData["orderChannelFl"];
                        addrow["orderChannelFlNm"] = rowData["orderChannelFlNm"];
                        addrow["orderTypeFl"] = rowData["orderTypeFl"];
                        addrow["orderTypeFlNm"] = rowData["orderTypeFlNm"];
                        addrow["orderEmail"] = rowData["orderEmail"];
                        addrow["orderGoodsNm"] = rowData["orderGoodsNm"];
                        addrow["orderGoodsCnt"] = rowData["orderGoodsCnt"];
                        addrow["settlePrice"] = rowData["settlePrice"];
                        addrow["taxSupplyPrice"] = rowData["taxSupplyPrice"];
                        addrow["taxVatPrice"] = rowData["taxVatPrice"];
                        addrow["taxFreePrice"] = rowData["taxFreePrice"];
                        addrow["realTaxSupplyPrice"] = rowData["realTaxSupplyPrice"];
                        addrow["realTaxVatPrice"] = rowData["realTaxVatPrice"];
                        addrow["realTaxFreePrice"] = rowData["realTaxFreePrice"];
                        addrow["useMileage"] = rowData["useMileage"];
                        addrow["useDeposit"] = rowData["useDeposit"];
                        addrow["totalGoodsPrice"] = rowData["totalGoodsPrice"];
                        addrow["totalDeliveryCharge"] = rowData["totalDeliveryCharge"];
                        addrow["totalGoodsDcPrice"] = rowData["totalGoodsDcPrice"];
                        addrow["totalMemberDcPrice"] = rowData["totalMemberDcPrice"];
                        addrow["totalMemberOverlapDcPrice"] = rowData["totalMemberOverlapDcPrice"];
                        addrow["totalCouponGoodsDcPrice"] = rowData["totalCouponGoodsDcPrice"];
                        addrow["totalCouponOrderDcPrice"] = rowData["totalCouponOrderDcPrice"];
                        addrow["totalCouponDeliveryDcPrice"] = rowData["totalCouponDeliveryDcPrice"];
                        addrow["totalMileage"] = rowData["totalMileage"];
                        addrow["totalGoodsMileage"] = rowData["totalGoodsMileage"];
                        addrow["totalMemberMileage"] = rowData["totalMemberMileage"];
                        addrow["totalCouponGoodsMileage"] = rowData["totalCouponGoodsMileage"];
                        addrow["totalCouponOrderMileage"] = rowData["totalCouponOrderMileage"];
                        addrow["totalEnuriDcPrice"] = rowData["totalEnuriDcPrice"];
                        addrow["firstSaleFl"] = rowData["firstSaleFl"];
                        addrow["settleKind"] = rowData["settleKind"];
                        addrow["settleKindNm"] = rowData["settleKindNm"];
                        addrow["bankName"] = rowData["bankName"];
                        addrow["accountNumber"] = rowData["accountNumber"];
                        addrow["depositor"] = rowData["depositor"];
                        addrow["multiShippingFl"] = rowData["multiShippingFl"];
                        addrow["paymentDt"] = rowData["paymentDt"];
                        addrow["cancelDt"] = rowData["cancelDt"];
                        addrow["invoiceDt"] = rowData["invoiceDt"];
                        addrow["deliveryDt"] = rowData["deliveryDt"];
                        addrow["deliveryCompleteDt"] = rowData["deliveryCompleteDt"];
                        addrow["finishDt"] = rowData["finishDt"];
                        addrow["memId"] = rowData["memId"];
                        addrow["orderName"] = rowData["orderName"];
                        addrow["orderInfoEmail"] = rowData["orderInfoEmail"];
                        addrow["orderPhone"] = rowData["orderPhone"];
                        addrow["orderCellPhone"] = rowData["orderCellPhone"];
                        addrow["orderZipcode"] = rowData["orderZipcode"];
                        addrow["orderZonecode"] = rowData["orderZonecode"];
                        addrow["orderAddress"] = rowData["orderAddress"];
                        addrow["orderAddressSub"] = rowData["orderAddressSub"];
                        addrow["receiverName"] = rowData["receiverName"];
                        addrow["receiverPhone"] = rowData["receiverPhone"];
                        addrow["receiverCellPhone"] = rowData["receiverCellPhone"];
                        addrow["receiverZipcode"] = rowData["receiverZipcode"];
                        addrow["receiverZonecode"] = rowData["receiverZonecode"];
                        addrow["receiverAddress"] = rowData["receiverAddress"];
                        addrow["receiverAddressSub"] = rowData["receiverAddressSub"];
                        addrow["orderMemo"] = rowData["orderMemo"];
                        addrow["deliveryFixFl"] = rowData["deliveryFixFl"];
                        addrow["deliveryCollectFl"] = rowData["deliveryCollectFl"];
                        addrow["detail_sno"] = rowData["detail_sno"];
                        addrow["detail_type"] = rowData["detail_type"];
                        addrow["detail_orderStatus"] = rowData["detail_orderStatus"];
                        addrow["detail_orderStatusCode"] = rowData["detail_orderStatusCode"];
                        addrow["detail_invoiceCompanySno"] = rowData["detail_invoiceCompanySno"];
                        addrow["detail_invoiceCompany"] = rowData["detail_invoiceCompany"];
                        addrow["detail_invoiceNo"] = rowData["detail_invoiceNo"];
                        addrow["detail_goodsNo"] = rowData["detail_goodsNo"];
                        addrow["detail_goodsCd"] = rowData["detail_goodsCd"];
                        addrow["detail_optionSno"] = rowData["detail_optionSno"];
                        addrow["detail_goodsNm"] = rowData["detail_goodsNm"];
                        addrow["detail_optionNm"] = rowData["detail_optionNm"];
                        addrow["detail_goodsCnt"] = rowData["detail_goodsCnt"];
                        addrow["detail_goodsPrice"] = rowData["detail_goodsPrice"];
                        addrow["detail_optionPrice"] = rowData["detail_optionPrice"];
                        addrow["detail_optionTextPrice"] = rowData["detail_optionTextPrice"];
                        addrow["detail_goodsDcPrice"] = rowData["detail_goodsDcPrice"];
                        addrow["detail_memberDcPrice"] = rowData["detail_memberDcPrice"];
                        addrow["detail_memberOverlapDcPrice"] = rowData["detail_memberOverlapDcPrice"];
                        addrow["detail_couponGoodsDcPrice"] = rowData["detail_couponGoodsDcPrice"];
                        addrow["detail_goodsMileage"] = rowData["detail_goodsMileage"];
                        addrow["detail_memberMileage"] = rowData["detail_memberMileage"];
                        addrow["detail_couponGoodsMileage"] = rowData["detail_couponGoodsMileage"];
                        addrow["detail_enuri"] = rowData["detail_enuri"];
                        addrow["detail_cancelDt"] = rowData["detail_cancelDt"];
                        addrow["detail_paymentDt"] = rowData["detail_paymentDt"];
                        addrow["detail_invoiceDt"] = rowData["detail_invoiceDt"];
                        addrow["detail_deliveryDt"] = rowData["detail_deliveryDt"];
                        addrow["detail_deliveryCompleteDt"] = rowData["detail_deliveryCompleteDt"];
                        addrow["detail_finishDt"] = rowData["detail_finishDt"];
                        addrow["detail_pcode"] = rowData["detail_pcode"];
                        addrow["detail_pname"] = rowData["detail_pname"];
                        addrow["detail_pnorm"] = rowData["detail_pnorm"];
                        addrow["detail_tax_type"] = rowData["detail_tax_type"];
                        addrow["presentTitle"] = rowData["presentTitle"];
                        addrow["giftNo"] = rowData["giftNo"];
                        addrow["giftCd"] = rowData["giftCd"];
                        addrow["giftNm"] = rowData["giftNm"];
                        addrow["giftCnt"] = rowData["giftCnt"];
                        addrow["invoicenum"] = rowData["invoicenum"];

                        // After the closing step both accumulators are empty, so these checks seed
                        // them from the current row and nCnt_Goods stays 0. The append paths run
                        // only if the closing step was skipped.
                        if (orderNo_sno == "")
                        {
                            orderNo_sno = rowData["detail_sno"].ToString();
                        }
                        else
                        {
                            orderNo_sno = orderNo_sno + ";" + rowData["detail_sno"].ToString();
                        }
                        if (detail_goodsNm_Temp == "")
                        {
                            detail_goodsNm_Temp = rowData["detail_goodsNm"].ToString();
                        }
                        else
                        {
                            nCnt_Goods = nCnt_Goods + 1;
                        }

                        modTable.Rows.Add(addrow);

                        invoiceNum_2 = invoiceNum;
                    }
                    else
                    {
                        // Folding a row: its detail_sno is appended after ';'. Once a first name
                        // is held, nCnt_Goods rises by one, so the summary keeps only the first
                        // item's name.
                        if (orderNo_sno == "")
                        {
                            orderNo_sno = rowData["detail_sno"].ToString();
                        }
                        else
                        {
                            orderNo_sno = orderNo_sno + ";" + rowData["detail_sno"].ToString();
                        }
                        if (detail_goodsNm_Temp == "")
                        {
                            detail_goodsNm_Temp = rowData["detail_goodsNm"].ToString();
                        }
                        else
                        {
                            nCnt_Goods = nCnt_Goods + 1;
                        }
                    }
                }
            }

            if (modTable == null)
            {
                return false;
            }
            // No row opened a group, so there is nothing to deliver and _outTable stays null.
            if (modTable.Rows.Count == 0)
            {
                return false;
            }

            // The last group is never closed inside the loop, because no later row arrives to
            // trigger the closing step, so it is closed here with the same steps.
            if (orderNo_sno != "")
            {
                modTable.Rows[modTable.Rows.Count - 1]["detail_sno_temp"] = orderNo_sno;
                orderNo_sno = string.Empty;

                if (nCnt_Goods > 0)
                {
                    detail_goodsNm_Temp = detail_goodsNm_Temp + " 외 " + nCnt_Goods.ToString() + "건";
                }
                modTable.Rows[modTable.Rows.Count - 1]["detail_goodsNm"] = detail_goodsNm_Temp;
                modTable.Rows[modTable.Rows.Count - 1]["goodscnt"] = nCnt_Goods + 1;
                detail_goodsNm_Temp = string.Empty;
                nCnt_Goods = 0;
            }

            // Copy gives a separate table with the output schema, so rows added here do not touch
            // the table that GetGodo5ilogenDeliveryEmptyTable returns.
            DataTable outTable_iLogen = GetGodo5ilogenDeliveryEmptyTable().Copy();
            string bran_cd = string.Empty;
            string bran_nm = string.Empty;
            string sales_cd = string.Empty;
            string sales_nm = string.Empty;

            DataTable dtfixcustSales;
            // The first row of this result supplies branch and sales values, which are copied
            // unchanged into every output row. When the result is null or has no rows, all four
            // values stay empty strings.
            ModIlogen.W_CSharp_NTx_Get_FixCustSales(out dtfixcustSales);
            if (dtfixcustSales == null)
            {
                bran_cd = "";
                bran_nm = "";
                sales_cd = "";
                sales_nm = "";
            }
            else
            {
                if (dtfixcustSales.Rows.Count > 0)
                {
                    bran_cd = dtfixcustSales.Rows[0]["BRAN_CD"].ToString();
                    bran_nm = dtfixcustSales.Rows[0]["BRAN_NM"].ToString();
                    sales_cd = dtfixcustSales.Rows[0]["SALES_CD"].ToString();
                    sales_nm = dtfixcustSales.Rows[0]["SALES_NM"].ToString();
                }
                else
                {
                    bran_cd = "";
                    bran_nm = "";
                    sales_cd = "";
                    sales_nm = "";
                }
            }

            // Second pass: one output row for each grouped row.
            for (nCnt_OrderNo = 0; nCnt_OrderNo < modTable.Rows.Count; nCnt_OrderNo++)
            {
                DataTable tdatatabel = null;
                DataRow rowData = modTable.Rows[nCnt_OrderNo];
                DataRow drow = outTable_iLogen.NewRow();
                drow["orderNo"] = rowData["orderNo"].ToString();
                drow["detail_sno"] = rowData["detail_sno"].ToString();
                drow["userID"] = string.Empty;
                drow["passWord"] = string.Empty;
                drow["printYn"] = "Y";
                drow["invoice"] = rowData["detail_invoiceNo"].ToString();
                drow["fixCustCd"] = string.Empty;
                drow["sndCustNm"] = rowData["orderName"].ToString();
                drow["sndTelNo"] = rowData["orderPhone"].ToString();
                drow["sndHandNo"] = rowData["orderCellPhone"].ToString();
                // The sender zip prefers orderZipcode and falls back to orderZonecode only when
                // the field is still empty after that.
                if (rowData["orderZipcode"].ToString() != "")
                {
                    drow["sndZipCd"] = rowData["orderZipcode"].ToString();
                }
                if (drow["sndZipCd"].ToString() == "")
                {
                    drow["sndZipCd"] = rowData["orderZonecode"].ToString();
                }
                drow["sndZipSeq"] = string.Empty;
                drow["sndCustAddr1"] = rowData["orderAddress"].ToString();
                drow["sndCustAddr2"] = rowData["orderAddressSub"].ToString();
                // Receiver name and phones are written through IlogenAsterisk with modes 1 and 2,
                // while the unmodified values go into the matching _Real columns.
                drow["rcvCustNm"] = IlogenAsterisk(1, rowData["receiverName"].ToString());
                drow["rcvTelNo"] = IlogenAsterisk(2, rowData["receiverPhone"].ToString());
                drow["rcvHandNo"] = IlogenAsterisk(2, rowData["receiverCellPhone"].ToString());
                drow["rcvCustNm_Real"] = rowData["receiverName"].ToString();
                drow["rcvTelNo_Real"] = rowData["receiverPhone"].ToString();
                drow["rcvHandNo_Real"] = rowData["receiverCellPhone"].ToString();
                // Same zip fallback as for the sender, using receiverZipcode and then
                // receiverZonecode.
                if (rowData["receiverZipcode"].ToString() != "")
                {
                    drow["rcvZipCd"] = rowData["receiverZipcode"].ToString();
                }
                if (drow["rcvZipCd"].ToString() == "")
                {
                    drow["rcvZipCd"] = rowData["receiverZonecode"].ToString();
                }
                drow["rcvZipSeq"] = string.Empty;
                drow["rcvCustAddr1"] = rowData["receiverAddress"].ToString();
                drow["rcvCustAddr2"] = rowData["receiverAddressSub"].ToString();

                // deliveryCollectFl "pre" maps to freightType "010" and "later" maps to "020". Any
                // other value, including an empty one, maps to "030".
                if (rowData["deliveryCollectFl"].ToString() == "pre")
                {
                    drow["freightType"] = "010";
                }
                else if (rowData["deliveryCollectFl"].ToString() == "later")
                {
                    drow["freightType"] = "020";
                }
                else
                {
                    drow["freightType"] = "030";
                }
                // Each grouped row becomes a single parcel, and its price starts as the order's
                // totalDeliveryCharge.
                drow["qty"] = "1";
                drow["priceAmt"] = rowData["totalDeliveryCharge"].ToString();

                rcvCustAddr1_Temp = string.Empty;
                rcvCustAddr1_Temp = rowData["receiverAddress"].ToString();
                // With AddonAllalor, the sub address joins the main address for the region lookup,
                // separated by one space. Otherwise only the main address is looked up.
                if (GVar.ConfigDB.AddonAllalor)
                {
                    if (rowData["receiverAddressSub"].ToString() != "")
                    {
                        rcvCustAddr1_Temp = rcvCustAddr1_Temp + " " + rowData["receiverAddressSub"].ToString();
                    }
                }
                // Only the first row of the returned table is read; a null or empty result leaves
                // the row without regional flags.
                tdatatabel = IlogenRcvDivcd(rcvCustAddr1_Temp);

                // From here on rcvCustAddr1_Temp is reused to build the freightcode label rather
                // than an address.
                rcvCustAddr1_Temp = string.Empty;

                // The label starts as the freight type text: 선불 (prepaid) for 010, 착불 (collect)
                // for 020, 신용 (credit) for 030.
                if (drow["freightType"].ToString() == "010")
                {
                    rcvCustAddr1_Temp = "선불";
                }
                else if (drow["freightType"].ToString() == "020")
                {
                    rcvCustAddr1_Temp = "착불";
                }
                else if (drow["freightType"].ToString() == "030")
                {
                    rcvCustAddr1_Temp = "신용";
                }

                if (tdatatabel != null)
                {
                    if (tdatatabel.Rows.Count > 0)
                    {
                        // A1 to A7 are copied as returned, and A1 is also written to rcvBranCd.
                        drow["a1"] = tdatatabel.Rows[0]["A1"].ToString();        // 지점
                        drow["a2"] = tdatatabel.Rows[0]["A2"].ToString();        // HUB  
                        drow["a3"] = tdatatabel.Rows[0]["A3"].ToString();        // BET
                        drow["a4"] = tdatatabel.Rows[0]["A4"].ToString();        // 영역
                        drow["a5"] = tdatatabel.Rows[0]["A5"].ToString();        // 제주
                        drow["a6"] = tdatatabel.Rows[0]["A6"].ToString();        // 해운
                        drow["a7"] = tdatatabel.Rows[0]["A7"].ToString();        // 산간

                        drow["rcvBranCd"] = tdatatabel.Rows[0]["A1"].ToString();   // 지점

                        // Prefixes are prepended in sequence, so with freight 020 and A5, A6 and
                        // A7 all "Y", the label becomes "제주착불" and then "(산간/해운)제주착불". With A5
                        // "Y", airAmtType also takes the freight type code.
                        if (tdatatabel.Rows[0]["A5"].ToString() == "Y")
                        {                               // 도서산간 추가 배송비
                            drow["airAmtType"] = drow["freightType"];     // 운임구분
                            rcvCustAddr1_Temp = "제주" + rcvCustAddr1_Temp;
                        }
                        // shipAmtYn is set to "010" for prepaid and credit shipments only; a
                        // collect shipment (020) in these areas leaves it unassigned.
                        if (tdatatabel.Rows[0]["A6"].ToString() == "Y" || tdatatabel.Rows[0]["A7"].ToString() == "Y")
                        {
                            if (drow["freightType"].ToString() != "020")
                            {        // 착불이 아니면
                                drow["shipAmtYn"] = "010";              // 할증운임체크
                            }
                            if (tdatatabel.Rows[0]["A6"].ToString() == "Y" && tdatatabel.Rows[0]["A7"].ToString() == "Y")
                            {
                                rcvCustAddr1_Temp = "(산간/해운)" + rcvCustAddr1_Temp;
                            }
                            else if (tdatatabel.Rows[0]["A6"].ToString() == "Y")
                            {
                                rcvCustAddr1_Temp = "(해운지역)" + rcvCustAddr1_Temp;
                            }
                            else if (tdatatabel.Rows[0]["A7"].ToString() == "Y")
                            {
                                rcvCustAddr1_Temp = "(산간지역)" + rcvCustAddr1_Temp;
                            }
                        }

                        // Example: a totalDeliveryCharge of "3000" with freight 020 and A7 "Y"
                        // becomes 3500. double.Parse throws FormatException if the charge is empty
                        // or not numeric, and nothing in this method catches it.
                        if (drow["freightType"].ToString() == "020")
                        {
                            if (tdatatabel.Rows[0]["A7"].ToString() == "Y")
                            {        // 도선료(500원 추가: 도선일때)
                                drow["priceAmt"] = (double.Parse(drow["priceAmt"].ToString()) + 500);
                            }
                        }

                        // extraAmt is "0" on every path, whether or not the region lookup found a
                        // row.
                        drow["extraAmt"] = "0";
                    }
                    else
                    {
                        // With an empty lookup result, the branch and surcharge fields are set to
                        // empty strings, exactly as when no table is returned.
                        drow["rcvBranCd"] = "";
                        drow["extraAmt"] = "0";
                        drow["airAmtType"] = "";
                        drow["shipAmtYn"] = "";
                    }
                }
                else
                {           // 테이블없으면 일반적인것만
                    drow["rcvBranCd"] = "";
                    drow["extraAmt"] = "0";
                    drow["airAmtType"] = "";
                    drow["shipAmtYn"] = "";
                }

                // The label ends with a space and the text that IlogenGetFreigth returns for the
                // final priceAmt, so any 500 added above is reflected in it.
                rcvCustAddr1_Temp = rcvCustAddr1_Temp + " " + IlogenGetFreigth(drow["priceAmt"].ToString());

                drow["freightcode"] = rcvCustAddr1_Temp;    // 임시방편 
                // goodsNm carries the summarized name from the first pass, such as "G1 외 2건".
                drow["goodsNm"] = rowData["detail_goodsNm"].ToString();
                drow["goodsAmt"] = rowData["totalGoodsPrice"].ToString();
                // takeDt is the local date at the moment each row is built.
                drow["takeDt"] = DateTime.Now.ToString("yyyy-MM-dd");
                drow["remarks"] = rowData["orderMemo"].ToString();
                drow["fixTakeNo"] = rowData["orderNo"].ToString();
                // The ';'-joined list links the parcel row back to every folded detail row, while
                // detail_sno above holds only the opening row's value.
                drow["detail_sno_temp"] = rowData["detail_sno_temp"];
                drow["useyn"] = 1;
                // goodscnt is "1" on every output row; the folded count remains only in modTable.
                drow["goodscnt"] = "1";
                // The sales name lookup uses rcvCustAddr1, the main receiver address without the
                // sub address, whatever the setting of AddonAllalor.
                drow["salesnm"] = ModIlogen.W_PHP_NTx_DlvSalesNm_Get_Select(drow["rcvCustAddr1"].ToString());
                drow["bran_cd"] = bran_cd;
                drow["bran_nm"] = bran_nm;
                drow["sales_cd"] = sales_cd;
                drow["sales_nm"] = sales_nm;

                outTable_iLogen.Rows.Add(drow);
            }

            // Copy returns a separate table, so the caller's table is detached from
            // outTable_iLogen.
            _outTable = outTable_iLogen.Copy();

            return true;
        }
        #endregion
    }
}

/*
 * Converts order-line rows into rows for a courier invoice-registration table, picks the next free
 * invoice number, checks the login office's courier link settings, and drives the print preview
 * for invoice pages. Cj_DeliveryTrans_Ord_Total first folds adjacent order lines that share order,
 * linked invoice and invoice number into one shipment row. It then maps each shipment onto the
 * column layout built by GetGodo5CjDeliveryEmptyTable, taking sender and orderer from the office
 * row and fixed codes for the rest. Getinvc_No steps upward from the highest stored invoice
 * number, appending a mod-7 check digit, until ModOracleConn.GetInvcUseYn accepts a candidate.
 * CjInvoicePrint renders one preview page per row of the table it is given.
 */
using System;
using System.Data;
using System.Windows;

using DevExpress.Xpf.Printing;

namespace J3Main.BaseClasses
{
    public static partial class ModGodo5
    {
        #region CJ택배 송장 출력 관련

        #region 1. CJ택배 송장출력을 위해 메인테이블을 합쳐서 송하인/수하인 처리 - 기존양식
        /// <summary>
        /// CJ택배 송장출력등록을 위해 DataTable 수신. 동일고객(송하인) 송장건(송하인+S/N)은 동일한 송장번호로 출력하기 위해 데이터테이블의 상품을 합쳐서 만들어 준다.
        /// </summary>
        /// <param name="_MainTable">고도몰 주문정보 데이터테이블</param>
        /// <param name="_dtOrderTable">송하인=로그인사업장 데이터테이블</param>
        /// <param name="_outTable">리턴데이터테이블</param>
        /// <returns></returns>
        public static bool Cj_DeliveryTrans_Ord_Total(DataTable _MainTable, DataTable _dtOrderTable, out DataTable _outTable)
        {
            // The *_temp values carry state across iterations. strMidx_temp and
            // strInvoiceno_det_moto_temp hold the previous row's keys, and strInvoicenum_temp
            // holds the invoicenum of the last output row started. strDetail_sno_temp,
            // strGdsName_temp and nGoodsCnt make up the pending group: the semicolon-joined seq
            // values, the first product name and the count of extra lines. The pending group is
            // written back into the last output row when the next group starts, or after the loop.
            string strMidx = string.Empty;
            string strMidx_temp = string.Empty;
            string strInvoicenum = string.Empty;
            string strInvoicenum_temp = string.Empty;
            string strInvoiceno_det_moto = string.Empty;
            string strInvoiceno_det_moto_temp = string.Empty;
            string strDetail_sno_temp = string.Empty;
            string strGdsName_temp = string.Empty;
            int nGoodsCnt = 0;

            // _outTable stays null on every false return, so callers must check the bool before
            // using it.
            _outTable = null;

            // Clone copies only the schema, so dtTable starts empty. It has the input columns plus
            // two working columns: detail_sno_temp for the joined seq list and goodscnt for the
            // line count of each group.
            DataTable dtTable = _MainTable.Clone();
            dtTable.Columns.Add(new DataColumn("detail_sno_temp", typeof(string)));
            dtTable.Columns.Add(new DataColumn("goodscnt", typeof(Int32)));

            // Grouping compares only with the previous row, so lines of one shipment must be
            // adjacent; the same keys split by another row give two output rows. Example: (midx
            // 100, moto A, invoicenum X, seq 1 Shirt), (100, A, X, seq 2 Pants), (100, A, X, seq 3
            // Hat), (200, B, Y, seq 1 Cup) give two rows. The first has seq 1, detail_sno_temp
            // "1;2;3", pname "Shirt 외 2건" and goodscnt 3. The second has midx 200, "1", "Cup" and
            // goodscnt 1.
            for (int i = 0; i < _MainTable.Rows.Count; i++)
            {
                DataRow dr = _MainTable.Rows[i];

                strMidx = dr["midx"].ToString();
                strInvoiceno_det_moto = dr["invoiceno_det_moto"].ToString(); //객체연결주문번호
                // A change in either midx or invoiceno_det_moto starts a new group, whatever
                // invoicenum holds.
                if (strMidx != strMidx_temp || strInvoiceno_det_moto_temp != strInvoiceno_det_moto)
                {
                    // Clearing strInvoicenum_temp makes the next test true for any non-empty
                    // invoicenum. When the first line of a new key pair has an empty invoicenum,
                    // no output row is started for it and its seq and name are not collected.
                    strInvoicenum_temp = string.Empty;
                    strInvoicenum = dr["invoicenum"].ToString();
                    if (strInvoicenum != strInvoicenum_temp)
                    {
                        // Flushes the pending group into the last row added: the joined seq list,
                        // the name with a " 외 N건" suffix when extra lines exist, and goodscnt. The
                        // same flush appears again in the else branch and after the loop, so a
                        // change to one copy belongs in the other two.
                        if (strDetail_sno_temp != "")
                        {
                            dtTable.Rows[dtTable.Rows.Count - 1]["detail_sno_temp"] = strDetail_sno_temp;
                            strDetail_sno_temp = string.Empty;
                            if (nGoodsCnt > 0)
                            {
                                strGdsName_temp = strGdsName_temp + " 외 " + nGoodsCnt.ToString() + "건";
                            }
                            dtTable.Rows[dtTable.Rows.Count - 1]["pname"] = strGdsName_temp;
                            // goodscnt counts the first line too, hence the +1. Example: "Shirt"
                            // with nGoodsCnt 2 becomes "Shirt 외 2건" with goodscnt 3.
                            dtTable.Rows[dtTable.Rows.Count - 1]["goodscnt"] = nGoodsCnt + 1;
                            strGdsName_temp = string.Empty;
                            nGoodsCnt = 0;
                        }

                        // The new output row takes the first line's seq and pname. pname is
                        // overwritten with the combined name when this group is flushed, and
                        // goodscnt stays unset until then.
                        DataRow newDr = dtTable.NewRow();
                        newDr["midx"] = dr["midx"];
                        newDr["seq"] = dr["seq"];
                        newDr["pname"] = dr["pname"];
                        newDr["invoiceno_det_moto"] = dr["invoiceno_det_moto"]; //CJ운송장번호
                        newDr["invoicenum"] = dr["invoicenum"]; //고도몰운송장번호
                        newDr["shipcharge"] = dr["shipcharge"];
                        newDr["consignee_name"] = dr["consignee_name"];
                        newDr["consignee_zipcode"] = dr["consignee_zipcode"];
                        newDr["consignee_addr_m"] = dr["consignee_addr_m"];
                        newDr["consignee_addr_d"] = dr["consignee_addr_d"];
                        newDr["consignee_telno"] = dr["consignee_telno"];
                        newDr["consignee_hpno"] = dr["consignee_hpno"];
                        newDr["transport_msg"] = dr["transport_msg"];
                        newDr["freight_term"] = dr["freight_term"];

                        // Seeds the pending group with this line, so later lines with the same
                        // keys append to it.
                        strDetail_sno_temp = dr["seq"].ToString();
                        strGdsName_temp = dr["pname"].ToString();
                        dtTable.Rows.Add(newDr);
                        strInvoicenum_temp = strInvoicenum;
                    }
                    // The key trackers are updated only in this branch; in the else branch they
                    // already equal the current row.
                    strMidx_temp = strMidx;
                    strInvoiceno_det_moto_temp = strInvoiceno_det_moto;
                }
                else
                {
                    // Same order and linked invoice as the previous line: a different invoicenum
                    // still starts a new output row, while a repeated one is merged into the
                    // current group.
                    strInvoicenum = dr["invoicenum"].ToString();
                    if (strInvoicenum != strInvoicenum_temp)
                    {
                        if (strDetail_sno_temp != "")
                        {
                            dtTable.Rows[dtTable.Rows.Count - 1]["detail_sno_temp"] = strDetail_sno_temp;
                            strDetail_sno_temp = string.Empty;
                            if (nGoodsCnt > 0)
                            {
                                strGdsName_temp = strGdsName_temp + " 외 " + nGoodsCnt.ToString() + "건";
                            }
                            dtTable.Rows[dtTable.Rows.Count - 1]["pname"] = strGdsName_temp;
                            dtTable.Rows[dtTable.Rows.Count - 1]["goodscnt"] = nGoodsCnt + 1;
                            strGdsName_temp = string.Empty;
                            nGoodsCnt = 0;
                        }

                        DataRow newDr = dtTable.NewRow();
                        newDr["midx"] = dr["midx"];
                        newDr["seq"] = dr["seq"];
                        newDr["pname"] = dr["pname"];
                        newDr["invoiceno_det_moto"] = dr["invoiceno_det_moto"]; //CJ운송장번호
                        newDr["invoicenum"] = dr["invoicenum"]; //고도몰운송장번호
                        newDr["shipcharge"] = dr["shipcharge"];
                        newDr["consignee_name"] = dr["consignee_name"];
                        newDr["consignee_zipcode"] = dr["consignee_zipcode"];
                        newDr["consignee_addr_m"] = dr["consignee_addr_m"];
                        newDr["consignee_addr_d"] = dr["consignee_addr_d"];
                        newDr["consignee_telno"] = dr["consignee_telno"];
                        newDr["consignee_hpno"] = dr["consignee_hpno"];
                        newDr["transport_msg"] = dr["transport_msg"];
                        newDr["freight_term"] = dr["freight_term"];

                        // strDetail_sno_temp is always empty on reaching this point, either just
                        // flushed or never set. So this line's seq and name start a fresh group.
                        if (strDetail_sno_temp == "")
                        {
                            strDetail_sno_temp = dr["seq"].ToString();
                        }
                        else
                        {
                            strDetail_sno_temp = strDetail_sno_temp + ";" + dr["seq"].ToString();
                        }

                        if (strGdsName_temp == "")
                        {
                            strGdsName_temp = dr["pname"].ToString();
                        }
                        else
                        {
                            nGoodsCnt++;
                        }
                        dtTable.Rows.Add(newDr);
                        strInvoicenum_temp = strInvoicenum;
                    }
                    else
                    {
                        // Merge path: the seq is appended after a ';'. Once a first name is held,
                        // each further line only raises nGoodsCnt, so the group keeps the first
                        // line's pname.
                        if (strDetail_sno_temp == "")
                        {
                            strDetail_sno_temp = dr["seq"].ToString();
                        }
                        else
                        {
                            strDetail_sno_temp = strDetail_sno_temp + ";" + dr["seq"].ToString();
                        }

                        if (strGdsName_temp == "")
                        {
                            strGdsName_temp = dr["pname"].ToString();
                        }
                        else
                        {
                            nGoodsCnt++;
                        }
                    }
                }
            } //for (int i = 0; i < _MainTable.Rows.Count; i++)
            
            if (dtTable == null)
            {
                return false;
            }

            // No row was emitted, either from empty input or because every group-start line had an
            // empty invoicenum. False is returned and _outTable stays null.
            if (dtTable.Rows.Count == 0)
            {
                return false;
            }

            // The final group has no following group to trigger its flush, so it is written into
            // the last row here.
            if (strDetail_sno_temp != "")
            {
                dtTable.Rows[dtTable.Rows.Count - 1]["detail_sno_temp"] = strDetail_sno_temp;
                strDetail_sno_temp = string.Empty;
                if (nGoodsCnt > 0)
                {
                    strGdsName_temp = strGdsName_temp + " 외 " + nGoodsCnt.ToString() + "건";
                }
                dtTable.Rows[dtTable.Rows.Count - 1]["pname"] = strGdsName_temp;
                dtTable.Rows[dtTable.Rows.Count - 1]["goodscnt"] = nGoodsCnt + 1;
                strGdsName_temp = string.Empty;
                nGoodsCnt = 0;
            }
            
            // Second pass: each grouped row becomes one row of the registration layout. Every
            // column name written below must exist in GetGodo5CjDeliveryEmptyTable, or the DataRow
            // indexer throws.
            DataTable dt = GetGodo5CjDeliveryEmptyTable().Copy();
            for (int i = 0; i < dtTable.Rows.Count; i++)
            {
                DataRow dr = dtTable.Rows[i];
                string[] arrTemp = new string[3];

                DataRow newDr = dt.NewRow();
                // orderNo and detail_sno carry the group's midx and first seq; the group's other
                // seq values travel only in detail_sno_temp.
                newDr["orderNo"] = dr["midx"].ToString(); //고도몰 주문번호
                newDr["detail_sno"] = dr["seq"].ToString(); //단품일련번호
                newDr["CUST_ID"] = GVar.ConfigDB.GetValue("CJ택배고객ID", ""); //고객ID
                newDr["RCPT_YMD"] = System.DateTime.Today.ToString("yyyyMMdd"); //접수일자(송장등록일자)
                // Example: midx 100 with seq 1 gives CUST_USE_NO "100;1"; an empty seq gives just
                // "100".
                if (dr["seq"].ToString() != "")
                {
                    newDr["CUST_USE_NO"] = dr["midx"].ToString() + ";" + dr["seq"].ToString(); //(거래처)고객사용번호
                }
                else
                {
                    newDr["CUST_USE_NO"] = dr["midx"].ToString();
                }
                newDr["RCPT_DV"] = "01"; //접수구분(01:일반)
                newDr["WORK_DV_CD"] = "01"; //업무구분코드(01:일반)
                newDr["REQ_DV_CD"] = "01"; //요청구분코드(01:송장인쇄요청)
                // The bundle key joins receipt date, customer ID, CUST_USE_NO and the value from
                // GMod.Get_Mpck_Key_Uuid with underscores, e.g. yyyyMMdd_custId_100;1_suffix. Each
                // row builds its own key with MPCK_SEQ 1.
                newDr["MPCK_KEY"] = newDr["RCPT_YMD"].ToString() + "_" + newDr["CUST_ID"].ToString() + "_" + newDr["CUST_USE_NO"]?.ToString() + "_" + GMod.Get_Mpck_Key_Uuid(); //합포장키
                newDr["MPCK_SEQ"] = 1; //합포장순서
                newDr["CAL_DV_CD"] = "01"; //정산구분코드(01:운임선불)
                newDr["FRT_DV_CD"] = "03"; //운임구분코드(03:선불)
                newDr["CNTR_ITEM_CD"] = "01"; //내용품코드(01:서류) -일반송
                newDr["BOX_TYPE_CD"] = "02"; //박스타입코드(02:극소)
                newDr["BOX_QTY"] = 1; //박스수량
                // Freight is the first line's shipcharge converted by GMod.ConvertToDouble;
                // charges on the merged lines are not added in.
                newDr["FRT"] = GMod.ConvertToDouble(dr["shipcharge"].ToString()); //운임금액
                newDr["CUST_MGMT_DLCM_CD"] = newDr["CUST_ID"]; //거래처거래처코드(고객고객ID)
                // Sender data always comes from row 0 of _dtOrderTable, so that table needs at
                // least one row and its other rows are ignored. Every invoice gets the same
                // sender.
                newDr["SENDR_NM"] = _dtOrderTable.Rows[0]["comp_name"].ToString(); //송화인명
                arrTemp = new string[3];
                // The sender phone prefers telno1 and falls back to hpno, split on '-'.
                // "02-123-4567" gives 02, 123 and 4567; a value with no dashes lands whole in NO1,
                // and NO2 and NO3 become empty.
                if (_dtOrderTable.Rows[0]["telno1"].ToString() != "")
                {
                    arrTemp = _dtOrderTable.Rows[0]["telno1"].ToString().Split('-');
                }
                else
                {
                    arrTemp = _dtOrderTable.Rows[0]["hpno"].ToString().Split('-');
                }
                if (arrTemp.Length > 0)
                {
                    newDr["SENDR_TEL_NO1"] = arrTemp[0];
                    newDr["SENDR_TEL_NO2"] = arrTemp.Length > 1 ? arrTemp[1] : "";
                    newDr["SENDR_TEL_NO3"] = arrTemp.Length > 2 ? arrTemp[2] : "";
                }
                // The cell fields use hpno only. When hpno is empty the split is skipped, and the
                // fields receive the unset entries of the fresh three-slot array instead of text.
                arrTemp = new string[3];
                if (_dtOrderTable.Rows[0]["hpno"].ToString() != "")
                {
                    arrTemp = _dtOrderTable.Rows[0]["hpno"].ToString().Split('-');
                }
                if (arrTemp.Length > 0)
                {
                    newDr["SENDR_CELL_NO1"] = arrTemp[0];
                    newDr["SENDR_CELL_NO2"] = arrTemp.Length > 1 ? arrTemp[1] : "";
                    newDr["SENDR_CELL_NO3"] = arrTemp.Length > 2 ? arrTemp[2] : "";
                }
                newDr["SENDR_SAFE_NO1"] = "";
                newDr["SENDR_SAFE_NO2"] = "";
                newDr["SENDR_SAFE_NO3"] = "";
                // When zipcode is empty, SENDR_ZIP_NO is not assigned and keeps the new row's
                // default.
                if (_dtOrderTable.Rows[0]["zipcode"].ToString() != "")
                {
                    newDr["SENDR_ZIP_NO"] = _dtOrderTable.Rows[0]["zipcode"].ToString();
                }
                newDr["SENDR_ADDR"] = _dtOrderTable.Rows[0]["addr_m"].ToString();
                newDr["SENDR_DETAIL_ADDR"] = _dtOrderTable.Rows[0]["addr_d"].ToString();

                // Receiver fields follow the sender rules but read from the grouped row. The
                // telephone prefers consignee_telno over consignee_hpno, the cell number uses
                // consignee_hpno only, and the zip is set only when non-empty.
                newDr["RCVR_NM"] = dr["consignee_name"].ToString(); //수화인명
                arrTemp = new string[3];
                if (dr["consignee_telno"].ToString() != "")
                {
                    arrTemp = dr["consignee_telno"].ToString().Split('-');
                }
                else
                {
                    arrTemp = dr["consignee_hpno"].ToString().Split('-');
                }
                if (arrTemp.Length > 0)
                {
                    newDr["RCVR_TEL_NO1"] = arrTemp[0];
                    newDr["RCVR_TEL_NO2"] = arrTemp.Length > 1 ? arrTemp[1] : "";
                    newDr["RCVR_TEL_NO3"] = arrTemp.Length > 2 ? arrTemp[2] : "";
                }
                arrTemp = new string[3];
                if (dr["consignee_hpno"].ToString() != "")
                {
                    arrTemp = dr["consignee_hpno"].ToString().Split('-');
                }
                if (arrTemp.Length > 0)
                {
                    newDr["RCVR_CELL_NO1"] = arrTemp[0];
                    newDr["RCVR_CELL_NO2"] = arrTemp.Length > 1 ? arrTemp[1] : "";
                    newDr["RCVR_CELL_NO3"] = arrTemp.Length > 2 ? arrTemp[2] : "";
                }
                newDr["RCVR_SAFE_NO1"] = "";
                newDr["RCVR_SAFE_NO2"] = "";
                newDr["RCVR_SAFE_NO3"] = "";
                if (dr["consignee_zipcode"].ToString() != "")
                {
                    newDr["RCVR_ZIP_NO"] = dr["consignee_zipcode"].ToString();
                }
                newDr["RCVR_ADDR"] = dr["consignee_addr_m"].ToString();
                newDr["RCVR_DETAIL_ADDR"] = dr["consignee_addr_d"].ToString();

                // Orderer fields are copied from the sender fields just set, so they must be
                // assigned after the sender block; they mirror the office, not the buyer.
                newDr["ORDRR_NM"] = newDr["SENDR_NM"]; //주문인명
                newDr["ORDRR_TEL_NO1"] = newDr["SENDR_TEL_NO1"];
                newDr["ORDRR_TEL_NO2"] = newDr["SENDR_TEL_NO2"];
                newDr["ORDRR_TEL_NO3"] = newDr["SENDR_TEL_NO3"];
                newDr["ORDRR_CELL_NO1"] = newDr["SENDR_CELL_NO1"];
                newDr["ORDRR_CELL_NO2"] = newDr["SENDR_CELL_NO2"];
                newDr["ORDRR_CELL_NO3"] = newDr["SENDR_CELL_NO3"];
                newDr["ORDRR_SAFE_NO1"] = newDr["SENDR_SAFE_NO1"];
                newDr["ORDRR_SAFE_NO2"] = newDr["SENDR_SAFE_NO2"];
                newDr["ORDRR_SAFE_NO3"] = newDr["SENDR_SAFE_NO3"];
                newDr["ORDRR_ZIP_NO"] = newDr["SENDR_ZIP_NO"];
                newDr["ORDRR_ADDR"] = newDr["SENDR_ADDR"];
                newDr["ORDRR_DETAIL_ADDR"] = newDr["SENDR_DETAIL_ADDR"];

                newDr["INVC_NO"] = ""; //송장번호(사용 반품예약주문시, 최초주문건 송장번호)
                newDr["ORI_INVC_NO"] = ""; //원송장번호(사용 반품예약주문시, 원주문 송장번호)
                newDr["ORI_ORD_NO"] = ""; //원주문건번호
                newDr["COLCT_EXPCT_YMD"] = ""; //집화예정일자(사용시 값이 없는 경우 등록시점으로 처리)
                newDr["COLCT_EXPCT_HOUR"] = ""; //집화예정시간(사용시 값이 없는 경우 등록시점으로 처리)
                newDr["SHIP_EXPCT_YMD"] = ""; //출고예정일자(사용시 값이 없는 경우 등록시점으로 처리)
                newDr["SHIP_EXPCT_HOUR"] = ""; //출고예정시간(사용시 값이 없는 경우 등록시점으로 처리)
                newDr["PRT_ST"] = "02"; //출력상태(02:인쇄전,반품예약시:10)
                newDr["ARTICLE_AMT"] = 0; //물품금액(송장건 물품금액 합(--보험가입시 송장당 최대 2백만원))
                newDr["REMARK_1"] = ""; //비고1(사용 공란) REMARK변수보다 인쇄양식에 우선 적용됨
                newDr["REMARK_2"] = ""; //비고2(사용 공란) REMARK변수보다 인쇄양식에 우선 적용됨
                newDr["REMARK_3"] = ""; //비고3(사용 공란) REMARK변수보다 인쇄양식에 우선 적용됨
                newDr["COD_YN"] = ""; //COD여부(사용 공란) REMARK변수보다 인쇄양식에 우선 적용됨

                newDr["GDS_CD"] = ""; //상품코드(사용시 값이 없는 경우 시스템으로 부여되는 ITEM_ID값 자동설정)
                // An empty product name is replaced with the literal "상품", so GDS_NM is never
                // blank. Otherwise it holds the combined name, e.g. "Shirt 외 2건".
                if (dr["pname"].ToString() == "")
                {
                    newDr["GDS_NM"] = "상품";
                }
                else
                {
                    newDr["GDS_NM"] = dr["pname"].ToString(); //상품명
                }
                // Quantity is fixed at 1, whatever goodscnt the group has.
                newDr["GDS_QTY"] = 1;
                newDr["UNIT_CD"] = ""; //단위코드(사용 공란) http://cjedi.cjlogistics.com:8080/gweb/codeView?code_kind_cd=UNIT_CODE
                newDr["UNIT_NM"] = ""; //단위명(사용 공란)
                newDr["GDS_AMT"] = 0; //상품금액(물품금액 송장건 분할(--::보험가입시 송장당 최대 2백만원, 분할월별 최대 5백만원))

                newDr["ETC_1"] = ""; //기타1(사용 공란)
                newDr["ETC_2"] = ""; //기타2(사용 공란)
                newDr["ETC_3"] = ""; //기타3(사용 공란)
                newDr["ETC_4"] = ""; //기타4(사용 공란)
                newDr["ETC_5"] = ""; //기타5(사용 공란)
                newDr["DLV_DV"] = "01"; //배송구분(01:택배)
                newDr["RCPT_ERR_YN"] = ""; //자동화처리(사용 공란)
                newDr["RCPT_ERR_MSG"] = ""; //접수오류메시지(사용 공란)
                newDr["EAI_PRGS_ST"] = "01"; //송장연계진행상태(01:등록)(02:완료)(03:오류수정)
                newDr["EAI_ERR_MSG"] = ""; //연계오류메시지(사용 공란)

                // Registrant and modifier are the configured account ID upper-cased. The two
                // timestamps come from separate DateTime.Now calls, so they can differ slightly.
                newDr["REG_EMP_ID"] = GVar.ConfigDB.GetValue("CJ택배계정ID", "").ToUpper(); //등록자ID
                newDr["REG_DTIME"] = DateTime.Now; //등록일시
                newDr["MODI_EMP_ID"] = GVar.ConfigDB.GetValue("CJ택배계정ID", "").ToUpper(); //변경자ID
                newDr["MODI_DTIME"] = DateTime.Now; //변경일시

                // Carries the group's semicolon-joined seq list, e.g. "1;2;3", so a caller can map
                // the invoice back to every merged line.
                newDr["detail_sno_temp"] = dr["detail_sno_temp"]; //보류 상품 일련번호
                dt.Rows.Add(newDr);
            }
            // A copy of dt is handed out, and true is returned only once at least one row exists.
            _outTable = dt.Copy();
            return true;
        }
        #endregion

        //region DB에서 데이터테이블 빈 양식 만들기 위해 사용
        public static DataTable GetGodo5CjDeliveryEmptyTable()
        {
            // Builds a fresh, schema-only table on every call. Cj_DeliveryTrans_Ord_Total fills
            // these columns by name, so names and types here must match what it writes. Amounts
            // and counts are double, MPCK_SEQ is int and the two timestamps are DateTime.
            return new DataTable()
            {
                Columns =
                {
                    new DataColumn("orderNo", typeof(string)),
                    new DataColumn("detail_sno", typeof(string)),
                    new DataColumn("CUST_ID", typeof(string)),             //고객ID
                    new DataColumn("RCPT_YMD", typeof(string)),            //접수일자(송장등록일자)
                    new DataColumn("CUST_USE_NO", typeof(string)),         //(거래처)고객사용번호
                    new DataColumn("RCPT_DV", typeof(string)),             //접수구분(01:일반)
                    new DataColumn("WORK_DV_CD", typeof(string)),          //업무구분코드(01:일반) - 일반택배
                    new DataColumn("REQ_DV_CD", typeof(string)),           //요청구분코드(01:송장인쇄요청)
                    new DataColumn("MPCK_KEY", typeof(string)),            //합포장키
                    new DataColumn("MPCK_SEQ", typeof(int)),               //합포장순서
                    new DataColumn("CAL_DV_CD", typeof(string)),           //정산구분코드(01:운임선불)
                    new DataColumn("FRT_DV_CD", typeof(string)),           //운임구분코드(03:선불)
                    new DataColumn("CNTR_ITEM_CD", typeof(string)),        //내용품코드(01:서류) -일반송
                    new DataColumn("BOX_TYPE_CD", typeof(string)),         //박스타입코드(02:극소)
                    new DataColumn("BOX_QTY", typeof(double)),              //박스수량
                    new DataColumn("FRT", typeof(double)),                  //운임금액
                    new DataColumn("CUST_MGMT_DLCM_CD", typeof(string)), //거래처거래처코드(고객고객ID)
                    new DataColumn("SENDR_NM", typeof(string)),            //송화인명
                    new DataColumn("SENDR_TEL_NO1", typeof(string)),       //송화인전화번호1
                    new DataColumn("SENDR_TEL_NO2", typeof(string)),       //송화인전화번호2
                    new DataColumn("SENDR_TEL_NO3", typeof(string)),       //송화인전화번호3
                    new DataColumn("SENDR_CELL_NO1", typeof(string)),      //송화인핸드폰번호1
                    new DataColumn("SENDR_CELL_NO2", typeof(string)),      //송화인핸드폰번호2
                    new DataColumn("SENDR_CELL_NO3", typeof(string)),      //송화인핸드폰번호3
                    new DataColumn("SENDR_SAFE_NO1", typeof(string)),      //송화인안심번호1
                    new DataColumn("SENDR_SAFE_NO2", typeof(string)),      //송화인안심번호2
                    new DataColumn("SENDR_SAFE_NO3", typeof(string)),      //송화인안심번호3
                    new DataColumn("SENDR_ZIP_NO", typeof(string)),        //송화인우편번호
                    new DataColumn("SENDR_ADDR", typeof(string)),          //송화인지번주소
                    new DataColumn("SENDR_DETAIL_ADDR", typeof(string)),   //송화인상세주소
                    new DataColumn("RCVR_NM", typeof(string)),             //수화인명
                    new DataColumn("RCVR_TEL_NO1", typeof(string)),        //수화인전화번호1
                    new DataColumn("RCVR_TEL_NO2", typeof(string)),        //수화인전화번호2
                    new DataColumn("RCVR_TEL_NO3", typeof(string)),        //수화인전화번호3
                    new DataColumn("RCVR_CELL_NO1", typeof(string)),       //수화인핸드폰번호1
                    new DataColumn("RCVR_CELL_NO2", typeof(string)),       //수화인핸드폰번호2
                    new DataColumn("RCVR_CELL_NO3", typeof(string)),       //수화인핸드폰번호3
                    new DataColumn("RCVR_SAFE_NO1", typeof(string)),       //수화인안심번호1
                    new DataColumn("RCVR_SAFE_NO2", typeof(string)),       //수화인안심번호2
                    new DataColumn("RCVR_SAFE_NO3", typeof(string)),       //수화인안심번호3
                    new DataColumn("RCVR_ZIP_NO", typeof(string)),         //수화인우편번호
                    new DataColumn("RCVR_ADDR", typeof(string)),           //수화인지번주소
                    new DataColumn("RCVR_DETAIL_ADDR", typeof(string)),    //수화인상세주소
                    new DataColumn("ORDRR_NM", typeof(string)),            //주문인명
                    new DataColumn("ORDRR_TEL_NO1", typeof(string)),       //주문인전화번호1
                    new DataColumn("ORDRR_TEL_NO2", typeof(string)),       //주문인전화번호2
                    new DataColumn("ORDRR_TEL_NO3", typeof(string)),       //주문인전화번호3
                    new DataColumn("ORDRR_CELL_NO1", typeof(string)),      //주문인핸드폰번호1
                    new DataColumn("ORDRR_CELL_NO2", typeof(string)),      //주문인핸드폰번호2
                    new DataColumn("ORDRR_CELL_NO3", typeof(string)),      //주문인핸드폰번호3
                    new DataColumn("ORDRR_SAFE_NO1", typeof(string)),      //주문인안심번호1
                    new DataColumn("ORDRR_SAFE_NO2", typeof(string)),      //주문인안심번호2
                    new DataColumn("ORDRR_SAFE_NO3", typeof(string)),      //주문인안심번호3
                    new DataColumn("ORDRR_ZIP_NO", typeof(string)),        //주문인우편번호
                    new DataColumn("ORDRR_ADDR", typeof(string)),          //주문인지번주소
                    new DataColumn("ORDRR_DETAIL_ADDR", typeof(string)),   //주문인상세주소
                    new DataColumn("INVC_NO", typeof(string)),             //송장번호(사용 예약주문시, 최초주문건 송장번호)
                    new DataColumn("ORI_INVC_NO", typeof(string)),         //원송장번호(사용 예약주문시, 원주문 송장번호)
                    new DataColumn("ORI_ORD_NO", typeof(string)),          //원주문건번호
                    new DataColumn("COLCT_EXPCT_YMD", typeof(string)),     //집화예정일자(사용시 값이 없는 경우 등록시점으로 처리)
                    new DataColumn("COLCT_EXPCT_HOUR", typeof(string)),    //집화예정시간(사용시 값이 없는 경우 등록시점으로 처리)
                    new DataColumn("SHIP_EXPCT_YMD", typeof(string)),      //출고예정일자(사용시 값이 없는 경우 등록시점으로 처리)
                    new DataColumn("SHIP_EXPCT_HOUR", typeof(string)),     //출고예정시간(사용시 값이 없는 경우 등록시점으로 처리)
                    new DataColumn("PRT_ST", typeof(string)),              //출력상태(02:인쇄전,반품예약시:10)
                    new DataColumn("ARTICLE_AMT", typeof(double)),          //물품금액(송장건 물품금액 합(--보험가입시 송장당 최대 2백만원))
                    new DataColumn("REMARK_1", typeof(string)),            //비고1(사용 공란) REMARK변수보다 인쇄양식에 우선 적용됨
                    new DataColumn("REMARK_2", typeof(string)),            //비고2(사용 공란) REMARK변수보다 인쇄양식에 우선 적용됨
                    new DataColumn("REMARK_3", typeof(string)),            //비고3(사용 공란) REMARK변수보다 인쇄양식에 우선 적용됨
                    new DataColumn("COD_YN", typeof(string)),              //COD여부(사용 공란) REMARK변수보다 인쇄양식에 우선 적용됨
                    new DataColumn("GDS_CD", typeof(string)),              //상품코드(사용시 값이 없는 경우 시스템으로 부여되는 ITEM_ID값 자동설정)
                    new DataColumn("GDS_NM", typeof(string)),              //상품명
                    new DataColumn("GDS_QTY", typeof(double)),              //상품수량
                    new DataColumn("UNIT_CD", typeof(string)),             //단위코드(사용 공란) http://cjedi.cjlogistics.com:8080/gweb/codeView?code_kind_cd=UNIT_CODE
                    new DataColumn("UNIT_NM", typeof(string)),             //단위명(사용 공란)
                    new DataColumn("GDS_AMT", typeof(double)),              //상품금액(물품금액 송장건 분할(--::보험가입시 송장당 최대 2백만원, 분할월별 최대 5백만원))
                    new DataColumn("ETC_1", typeof(string)),               //기타1(사용 공란)
                    new DataColumn("ETC_2", typeof(string)),               //기타2(사용 공란)
                    new DataColumn("ETC_3", typeof(string)),               //기타3(사용 공란)
                    new DataColumn("ETC_4", typeof(string)),               //기타4(사용 공란)
                    new DataColumn("ETC_5", typeof(string)),               //기타5(사용 공란)
                    new DataColumn("DLV_DV", typeof(string)),              //배송구분(01:택배)
                    new DataColumn("RCPT_ERR_YN", typeof(string)),         //자동화처리(사용 공란)
                    new DataColumn("RCPT_ERR_MSG", typeof(string)),        //접수오류메시지(사용 공란)
                    new DataColumn("EAI_PRGS_ST", typeof(string)),         //송장연계진행상태(01:등록)(02:완료)(03:오류수정)
                    new DataColumn("EAI_ERR_MSG", typeof(string)),         //연계오류메시지(사용 공란)
                    new DataColumn("REG_EMP_ID", typeof(string)),          //등록자ID
                    new DataColumn("REG_DTIME", typeof(DateTime)),         //등록일시
                    new DataColumn("MODI_EMP_ID", typeof(string)),         //변경자ID
                    new DataColumn("MODI_DTIME", typeof(DateTime)),        //변경일시
                    new DataColumn("detail_sno_temp", typeof(string)),    //보류 상품 일련번호
                },
            };
        }

        #region CJ택배 송장번호 처리
        /// <summary>
        /// Returns the next invoice number: it starts from the highest invc_no stored for the
        /// configured customer. When none is stored, it starts from the first configured
        /// invoice-band value. It then steps up one number at a time until
        /// ModOracleConn.GetInvcUseYn returns true.
        /// </summary>
        public static string Getinvc_No()
        {
            string strInvcNo = string.Empty;
            string strInvc_Basis = string.Empty;
            string strChkNo = string.Empty;
            string strExpStr = string.Empty;
            
            // IFNULL turns an empty result into '', which selects the band value below. The
            // customer ID is embedded in the SQL text after its backslashes and single quotes are
            // doubled.
            strExpStr = "SELECT IFNULL(MAX(a.invc_no),'') AS invc_no";
            strExpStr += " FROM godo5_invoice_list AS a";
            strExpStr += " WHERE";
            strExpStr += " a.cust_id = '" + GVar.ConfigDB.GetValue("CJ택배고객ID", "").Replace("\\", "\\\\").Replace("'", "''") + "'";

            strInvcNo = GVar.Db.ExecuteScalar(strExpStr, false); //최대송장번호
            if (strInvcNo == "")
            {
                // The band value is used as returned; no check digit is added to it here.
                strInvcNo = GVar.ConfigDB.GetValue("CJ운송장번호대역1", "");
            }
            else
            {
                string strMaxInvc = strInvcNo.ToString();
                // The check digit is the remainder of the nine characters from index 2 divided by
                // 7, appended to the stored number. Example: "12345678901" → "345678901" % 7 = 1 →
                // "123456789011". The stored value needs at least 11 characters, or Substring
                // throws.
                strChkNo = (double.Parse(strMaxInvc.Substring(2, 9)) % 7d).ToString();
                strInvcNo = strMaxInvc + strChkNo;
            }

            strInvc_Basis = strInvcNo; //초기값 비교용
            while (true)
            {
                if (ModOracleConn.GetInvcUseYn(strInvcNo)) //양식에서 송장번호 사용여부 체크 //오라클 DB에서 현재 체번된 송장번호 확인
                    break;

                // Next candidate: the first 11 characters plus one, then a fresh check digit.
                // Example: "123456789011" → 12345678902 → "345678902" % 7 = 2 → "123456789022".
                // The loop has no upper bound and ends only when GetInvcUseYn returns true.
                string strInvcSeq = (double.Parse(strInvcNo.Substring(0, 11)) + 1d).ToString();
                strChkNo = (double.Parse(strInvcSeq.Substring(2, 9)) % 7d).ToString();
                strInvcNo = strInvcSeq + strChkNo;

                strInvc_Basis = strInvcNo;
            }
            return strInvcNo;
        }
        #endregion

        #region CJ연동정보 확인

        /// <summary>
        /// CJ택배 연동 정보를 가져온다.
        /// </summary>
        /// <returns>실패시 빈 DataTable 객체를 리턴한다.</returns>
        public static DataTable GetCjDeliveryKeySetting(bool _bMsgYn = false)
        {
            // nValue records why the settings were rejected: 0 for missing, 1 for an empty
            // custname, 2 for a bad band. bReturnYn records whether they were rejected at all. A
            // message is chosen from nValue only when _bMsgYn is set.
            int nValue = 0;
            bool bReturnYn = false;
            string strExpStr = string.Empty;
            DataTable dt = null;

            strExpStr = "SELECT";
            strExpStr += " a.custid, a.custname, a.invoicest, a.invoiceend";
            strExpStr += " FROM cj_invoice_key AS a";
            strExpStr += " WHERE";
            // Settings are looked up by the login user's office code, and only the first matching
            // row is examined.
            strExpStr += " a.ocode = " + GVar.LoginUser.OfficeCode.ToString();

            dt = GVar.Db.GetDataTable(strExpStr, true, false);
            // A null result from GetDataTable is reported as missing settings, and null is
            // returned rather than an empty table.
            if (dt == null)
            {
                nValue = 0;
                bReturnYn = true;
            }
            else if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                string strCustId = dr["custid"].ToString();                     //고객사코드
                string strCustName = dr["custname"].ToString();                 //고객사명
                // Both band ends go through double.Parse, so non-numeric values throw instead of
                // being reported with a code.
                double nInvoicest = double.Parse(dr["invoicest"].ToString());   //운송장대역폭_시작
                double nInvoiceend = double.Parse(dr["invoiceend"].ToString()); //운송장대역폭_끝

                if (strCustName == "")
                {
                    nValue = 1;
                    bReturnYn = true;
                    // Clear removes the rows but keeps the columns, so rejected settings come back
                    // as an empty table with the same schema.
                    dt.Clear();
                }

                // The band must span at least one number: start 1000 and end 1000 give 0 and fail
                // with code 2. The check is skipped once code 1 has already been set.
                if (!bReturnYn && ((nInvoiceend - nInvoicest) <= 0)) //송장 범위 체크
                {
                    nValue = 2;
                    bReturnYn = true;
                    dt.Clear();
                }
            }
            else
            {
                nValue = 0;
                bReturnYn = true;
            }


            // Messages appear only when the caller asks for them; the returned table is the same
            // either way.
            if (_bMsgYn && bReturnYn)
            {
                switch (nValue)
                {
                    case 0:
                        MessageBox.Show("로그인한 사업장으로 CJ택배 연동정보가\n등록되지 않았습니다.\n확인 후 다시 시도하여 주십시오.", "확인");
                        break;
                    case 1:
                        MessageBox.Show("로그인한 사업장의 CJ택배 연동정보 중\n[CJ택배계정ID]가 공백입니다.\n확인 후 다시 시도하여 주십시오.", "확인");
                        break;
                    case 2:
                        MessageBox.Show("로그인한 사업장의 CJ택배 연동정보 중\n[운송장대역폭]이 잘못 설정되었습니다.\n확인 후 다시 시도하여 주십시오.", "확인");
                        break;
                    default:
                        break;
                }
            }

            return dt;
        }
        #endregion
        #endregion

        #region CJ 송장 인쇄 및 출력
        /// <summary>
        /// 선불송장 출력 (8장)
        /// </summary>
        public static void CjInvoicePrint(PrintPreviewWindow _wnd, DataTable _dtTable)
        {
            // Barcode images go in a BarcodeImages folder under the application base directory.
            // Create does nothing when the folder already exists, and any failure is only written
            // to the console, so printing goes on.
            string path = System.AppDomain.CurrentDomain.BaseDirectory + "BarcodeImages\\";
            try
            {
                System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(path);
                di.Create();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }

            // One page per table row: the count is set on the window before InitializeDocument is
            // called and also bounds the loop.
            _wnd.m_PageCount = _dtTable.Rows.Count;

            _wnd.InitializeDocument();

            for (int i = 0; i < _wnd.m_PageCount; i++)
            {
                // Each iteration clears the shared pageCanvas, selects page i, lets PrintCjInvoice
                // draw row i, then calls DrawPage, so one canvas serves every page in turn.
                _wnd.pageCanvas.Children.Clear();
                _wnd.Document.CurrentPageIndex = i;
                Page pageData = _wnd.Document.CurrentPage;
                PrintCjInvoice(_wnd, _dtTable.Rows[i]);
                _wnd.DrawPage();
            }
        }
        #endregion
    }
}

/*
 * Turns selected invoice rows in the grid into sale master and detail records, reverses that
 * transfer, marks packing inspection as done in bulk, and prepares bundle and tracking-number
 * pairs for invoice output. Each bulk action follows the same path: clear the error table, run a
 * validation method that only checks that at least one selected row qualifies, ask for
 * confirmation, then walk the selected rows under a progress dialog and a wait cursor while
 * counting eligible and successful rows. Failures are collected through SetErrDataTable and shown
 * by ShowErrDataTable when the two counts differ. The transfer runs SaleTrans, then Trans_Main per
 * invoice, then ExportToSaleMaster and ExportToSaleDetail. Each written sale key is stored back on
 * the invoice tables by InsertSLSale_Mst and InsertSLSale_Det, and that stored key is what both
 * transfer and cancel use to decide eligibility.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Linq ;
using DevExpress.Xpf.Docking ;
using MjWpfForms ;
using MjLib ;
using MjWpfControls ;
using DevExpress.Xpf.Grid ;
using System.Windows.Markup;
using J3Main.DbObject;
using DevExpress.Xpf.Printing;
using System.Data.SqlClient;
using System.Speech.Recognition;
using MjLib.DB;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;
using J3Main.Properties;

namespace J3Main
{
    public partial class BramezaSaleInvoiceOutPutManageUC : MdiChildCommon
    { 
        #region === 이벤트 핸들러들 ===

        /// <summary>
        /// Entry point of the transfer. The order of steps matters: the error table is cleared
        /// first, then the batch loads run, and only then is each eligible row handed to
        /// Trans_Main. A row is eligible when inspection_type is 1 and midx_sale is 0, that is,
        /// packing is done and no sale has been linked yet.
        /// </summary>
        private void SaleTrans()
        {
            m_dtTable_Err.Clear();

            // TransValid returns true as soon as one selected row qualifies, so the loop below
            // still has to skip rows that do not.
            if (!TransValid()) return;
            if (MjLib.MsgBox.ShowYesNo("정말 선택한 송장자료를 천년매출로 처리하시겠습니까?" +
                "\n\n※이미 처리한 자료 또는 패킹처리가 아직 완료되지 않는 자료는\n\n건너뜁니다.", "매출처리", false) == MessageBoxResult.No)
                return;

            // The selected count becomes the progress maximum. Increase is only called for
            // eligible rows, so with 5 selected and 3 eligible the bar stops at 3 of 5.
            double iTotMacro = double.Parse(dataGrid1.SelectedItems.Count.ToString());
            int iProcess = 0;
            int iTotal = 0;
            // One date, taken once, is used as dealdate for every sale created in this run, so a
            // run that crosses midnight still books everything on the start date.
            DateTime dtToday = DateTime.Today;

            ProgressDialog wf = new ProgressDialog();
            wf.Show(Owner, "매출처리중...", iTotMacro);

            this.Cursor = System.Windows.Input.Cursors.Wait;
            if (dataGrid1.SelectedItems.Count > 0)
            {
                // Collects midx for every selected row, eligible or not, so the batch loads below
                // are called once for the whole selection rather than once per row.
                int[] arrMidx = new int[dataGrid1.SelectedItems.Count];

                for (int i = 0; i < arrMidx.Length; i++)
                {
                    DataRow nRow = ((DataRowView)dataGrid1.SelectedItems[i]).Row;
                    arrMidx[i] = GMod.ConvertToInt(nRow["midx"]);
                }



                LoadInvoiceProd_Sale(arrMidx);
                LoadSaleStay_Sale(arrMidx);

                // The distinct product codes of the loaded invoice lines are passed on as one
                // array. If no lines were loaded, LoadMappingProd_Sale is not called at all.
                if (m_dtInvoiceProd_Sale != null && m_dtInvoiceProd_Sale.Rows.Count > 0)
                {
                    //m_dtInvoiceProd에서 pcode만 추출
                    int[] arrPcode = m_dtInvoiceProd_Sale.AsEnumerable().Select(r => r.Field<int>("pcode")).Distinct().ToArray(); //찾는 품목 모두 넣어줌
                    LoadMappingProd_Sale(arrPcode);
                }

                foreach (object drV in dataGrid1.SelectedItems)
                {
                    DataRow nRow = ((DataRowView)drV).Row;

                    if ((int.Parse(nRow["inspection_type"].ToString()) == 1) && (int.Parse(nRow["midx_sale"].ToString()) == 0))
                    {
                        wf.Increase();
                        iTotal++;
                        // Only a true return from Trans_Main counts as a success. On a false
                        // return the reason has already been written to the error table.
                        if (Trans_Main(nRow, dtToday))
                        {
                            iProcess++;
                        }
                    }
                }
            }
            this.Cursor = System.Windows.Input.Cursors.Arrow;
            wf.Close();

            // Equal counts also cover the case where nothing was eligible (0 of 0). Any difference
            // opens the error table with the same summary text.
            if (iTotal == iProcess)
            {
                FloatMsg.Show("※ 처리대상 " + iTotal.ToString() + "건 중 " + iProcess.ToString() + "건 성공", this);
                this.dataGrid1.Focus();
            }
            else
            {
                ShowErrDataTable("※ 처리대상 " + iTotal.ToString() + "건 중 " + iProcess.ToString() + "건 성공");
            }
        }

        /// <summary>
        /// Pre-check for the transfer. It rejects the action when no search has run or nothing is
        /// selected. It accepts once it finds a single selected row with inspection_type 1 and
        /// midx_sale 0, and breaks out of the loop at that point, so iProc is only ever 0 or 1.
        /// </summary>
        private bool TransValid()
        {
            int iProc = 0;
            if (m_dtTable == null)
            {
                System.Windows.MessageBox.Show("검색된 송장자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }
            if (dataGrid1.SelectedItems.Count == 0)
            {
                System.Windows.MessageBox.Show("[매출넘김] 처리할 송장자료를 선택하여 주십시오.", Properties.Resources.Str01055);
                return false;
            }
            iProc = 0;

            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (object drV in dataGrid1.SelectedItems)
                {
                    DataRow nRow = ((DataRowView)drV).Row;
                    if ((int.Parse(nRow["inspection_type"].ToString()) == 1) && (int.Parse(nRow["midx_sale"].ToString()) == 0))
                    {
                        iProc++;
                        break;
                    }
                }
            }

            if (iProc == 0)
            {
                System.Windows.MessageBox.Show("[매출처리] 할 자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Transfers one invoice. It reloads the invoice lines by midx and requires at least one
        /// line whose midx_sale is still 0. It then inserts one sale master, one sale detail per
        /// line with seq 1, 2, 3 and so on, and finally links the master key back to the invoice
        /// header. The first failing detail ends the method with false, so InsertSLSale_Mst is not
        /// reached and the grid row keeps midx_sale 0.
        /// </summary>
        private bool Trans_Main(DataRow _nRow, DateTime _destDate)
        {
            int iSeq = 0;

            DataTable dtbl = null;

            dtbl = GetInvoiceProd_Sale(GMod.ConvertToInt(_nRow["midx"]));
            if (dtbl == null)
            {
                SetErrDataTable(_nRow, "대기송장 상세자료를 가져오지 못하였습니다.");
                return false;
            }
            else
            {
                if (dtbl.Rows.Count == 0)
                {
                    SetErrDataTable(_nRow, "대기송장 상세자료를 가져오지 못하였습니다.");
                    return false;
                }
                else
                {
                    // Checks midx_sale again on freshly read data, because the grid value may be
                    // stale. Only the first line is checked, and it speaks for the whole invoice.
                    if (int.Parse(dtbl.Rows[0]["midx_sale"].ToString()) != 0)
                    {
                        SetErrDataTable(_nRow, "해당 대기송장건은 이미 매출처리가 완료되었습니다.");
                        return false;
                    }
                }
            }

            //대기송장 문자발송 내역 가져오기!
            DataTable dtStayTable = GetSaleStay_Sale(GMod.ConvertToInt(_nRow["midx"]));

            // Creates an empty row with the sale master table's schema. ExportToSaleMaster fills
            // and inserts it, and its midx then becomes the parent key for every detail row.
            DataRow _dt_SaleMst = null;
            TableBase m_dbSaleMst = new SaleMstTable(GVar.Db, BizMode.SALE);
            DataTable m_tblSaleMst = GVar.Db.GetEmptyDataTable(m_dbSaleMst.TableName);
            _dt_SaleMst = m_dbSaleMst.GetNewRow(m_tblSaleMst);

            // The master header is built from the first invoice line, which supplies ccode, ocode
            // and the consignee name used in error text.
            if (ExportToSaleMaster(m_dbSaleMst, _dt_SaleMst, dtbl.Rows[0], _destDate) == -1)
            {
                return false;
            }
            else
            {
                // =====  대기송장 상세 정보 넘김 처리 =====

                TableBase m_dbSaleDet = null;
                DataTable m_tblSaleDet = null;
                m_dbSaleDet = new SaleDetTable(GVar.Db, BizMode.SALE);
                m_tblSaleDet = GVar.Db.GetEmptyDataTable(m_dbSaleDet.TableName);

                foreach (DataRow _nRow_Prod in dtbl.Rows)
                {
                    DataRow _dt_SaleDet = m_dbSaleDet.GetNewRow(m_tblSaleDet);
                    iSeq++;
                    // The stay table is passed to every line so that price rules and InsertSaleMk
                    // can match lines against their marketplace records.
                    if (ExportToSaleDetail(_nRow, _dt_SaleDet, _dt_SaleMst, m_dbSaleDet, _nRow_Prod, _destDate, iSeq, dtStayTable) == false)
                    {
                        return false;
                    }
                }

                InsertSLSale_Mst(_dt_SaleMst, _nRow, false);
            }

            return true;
        }

        /// <summary>
        /// Fills the master row's date, customer, office, input path, remarks and creator and
        /// updater codes, validates it, and inserts it. It returns -1 when validation or the insert
        /// fails, and otherwise returns the midx found on the row after InsertRow. Validation
        /// errors are recorded against the invoice line that was passed in, with the validator's
        /// message added when it is not empty.
        /// </summary>
        private int ExportToSaleMaster(TableBase _dbMst, DataRow _dtRowMst, DataRow _nRow_Sale, DateTime _destDate)
        {
            _dtRowMst["dealdate"] = _destDate;           //일자
            _dtRowMst["ccode"] = _nRow_Sale["ccode"];                                 //거래처코드
            _dtRowMst["ocode"] = _nRow_Sale["ocode"];                                 //사업소코드

            _dtRowMst["input_type"] = DataInputPath.ORDER_EXPORT;                           //자료입력경로
            _dtRowMst["remarks"] = "대기송장 주문자료";                                       //적요
            _dtRowMst["data_creator"] = GVar.LoginUser.UserCode;                              //데이터생성자
            _dtRowMst["data_updater"] = GVar.LoginUser.UserCode;                              //데이터수정자

            if (_dbMst.IsValidInput(SaveMode.ADDNEW, _dtRowMst) == false)
            {
                if (_dbMst.LastInvalidErrMessage != string.Empty)
                {
                    SetErrDataTable(_nRow_Sale, "수화인 : [" + _nRow_Sale["consignee_name"].ToString() + "] 매출등록시 유효성점검실패[" + _dbMst.LastInvalidErrMessage + "]");
                }
                else
                {
                    SetErrDataTable(_nRow_Sale, "수화인 : [" + _nRow_Sale["consignee_name"].ToString() + "] 매출등록시 유효성점검실패");
                }
                return -1;
            }
            if (!_dbMst.InsertRow(_dtRowMst, true)) return -1;
            return (int)_dtRowMst["midx"];
        }

        /// <summary>
        /// Builds and inserts one sale detail from one invoice line. By default it copies the
        /// line's stored qty, price and amounts. Prices are recalculated only when bisP1 is set,
        /// which happens when the line's pcode matches a stay record from the listed sites or
        /// inflow_type 17, or when ccode is 6714. After the insert it links the detail back to the
        /// invoice line and passes it to InsertSaleMk.
        /// </summary>
        private bool ExportToSaleDetail(DataRow _nRow, DataRow _dtRowSaleDet, DataRow _dtRowSaleMst, TableBase _dbSaleDet, DataRow _nRow_Prod, DateTime _destDate, int _iSeq, DataTable _saleStayTable)
        {
            int pkcode = GMod.ConvertToInt(_nRow_Prod["pcode"]);
            int ccode = GMod.ConvertToInt(_nRow_Prod["ccode"]);
            int ocode = GMod.ConvertToInt(_nRow_Prod["ocode"]);

            double v_qty = GMod.ConvertToDouble(_nRow_Prod["qty"]);
            double v_price = GMod.ConvertToDouble(_nRow_Prod["price"]);
            double v_supamt = GMod.ConvertToDouble(_nRow_Prod["sup_amt"]);
            double v_vat = GMod.ConvertToDouble(_nRow_Prod["vat"]);
            double v_dc = GMod.ConvertToDouble(_nRow_Prod["dc"]);
            double v_totamt = GMod.ConvertToDouble(_nRow_Prod["tot_amt"]);

            bool bisP1 = false;

            if (_saleStayTable != null)
            {
                // The filter string keeps only stay rows whose mk_site is one of the listed names
                // or whose inflow_type is 17. FindProdSyncSaleStay then looks for this pcode among
                // those rows, and -1 is passed for both of its remaining arguments.
                if (FindProdSyncSaleStay(pkcode, _saleStayTable.Select("mk_site = '꿈꾸는이웃' OR mk_site = '지산글로벌' OR inflow_type = 17 OR mk_site = '유월의선물' OR mk_site = '드림오피스'"), -1, -1) != null)
                {
                    // 1+1 으로 판매되는 판매처의 경우 단품으로 내보내면 1+1 가격으로 변경 
                    bisP1 = true;
                }
            }

            if (ccode == 6714)
            {
                bisP1 = true;
            }

            if (bisP1)
            {
                // Reads the product's three price levels (indexes 0, 1 and 2) and the customer's
                // price number. GetCustPrice chooses the customer's unit price from them as of
                // DateTime.Now, which is not the deal date.
                double v_price1 = ProductTable.GetPrice(GVar.Db, pkcode, ocode, 0);
                double v_price2 = ProductTable.GetPrice(GVar.Db, pkcode, ocode, 1);
                double v_price3 = ProductTable.GetPrice(GVar.Db, pkcode, ocode, 2);
                int v_pricetype = CustomersTable.GetPirceNo(GVar.Db, ccode, BizMode.SALE);
                v_price = FnPrice.GetCustPrice(GVar.Db, pkcode, ccode, BizMode.SALE, ocode, DateTime.Now, v_pricetype, v_price1, v_price2, v_price3, false, false);



                TaxType v_taxType = (TaxType)GMod.ConvertToInt(_nRow_Prod["tax_type"]);
                TaxCalculateType calType = (TaxCalculateType)CustomersTable.GetVatType(GVar.Db, ccode);
                double v_totPrice = 0;

                // When AddonBoxPrice is on, the line total comes from box, bowl and piece
                // quantities instead of qty times price. Example with v_price 1000, packqty 10,
                // box_qty 2, bowlpackqty 5, bowl_qty 1, pce_qty 3 and 0 decimals: box_price 10000,
                // total 2*10000 + 5*1*1000 + 3*1000 = 28000.
                if (GVar.ConfigDB.AddonBoxPrice)
                {
                    int iPackqty = 0;                                                   //별도엑셀
                    int iBowlPackqty = 0;                                               //별도엑셀

                    double dBoxQty;
                    double dBowlQty;
                    double dPceQty; //pcs
                    double dBxBowlPcsPrice = 0;
                    double dBxPcsPrice = 0;
                    double dPcsPrice = 0;

                    dBoxQty = GMod.ConvertToDouble(_nRow_Prod["box_qty"]);              //별도엑셀
                    dBowlQty = GMod.ConvertToDouble(_nRow_Prod["bowl_qty"]);            //별도엑셀
                    dPceQty = GMod.ConvertToDouble(_nRow_Prod["pce_qty"]);              //별도엑셀

                    iPackqty = GMod.ConvertToInt(_nRow_Prod["packqty"]);
                    iBowlPackqty = GMod.ConvertToInt(_nRow_Prod["bowlpackqty"]);

                    // box_price is written only in this branch. When packqty is 0, a box costs the
                    // same as one unit.
                    if (iPackqty != 0)
                        _dtRowSaleDet["box_price"] = Math.Round((v_price * iPackqty), GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                    else
                        _dtRowSaleDet["box_price"] = v_price;

                    // Reads the rounded box price back from the row, so the box part of the total
                    // uses the value that was actually stored.
                    double dTmpBxPrice = GMod.ConvertToDouble(_dtRowSaleDet["box_price"]);

                    dBxPcsPrice = dBoxQty * dTmpBxPrice;                                                              //박스x박스단가
                    dBxBowlPcsPrice = iBowlPackqty * dBowlQty * v_price;                                      //20200612_대접가&바닥매 조건 없이 계산처리

                    dPcsPrice = dPceQty * v_price;
                    v_totPrice = Math.Round(dBxPcsPrice + dBxBowlPcsPrice + dPcsPrice, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero); // 2015-07-17 추가
                }
                else
                {
                    v_totPrice = Math.Round((v_qty) * v_price, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero); // 2015-07-17 추가
                }


                // Splits the total into supply amount, VAT and grand total according to the line's
                // tax type, the customer's VAT calculation type and the current dc.
                FnPrice.GetAmtVatTot(v_totPrice, v_taxType, calType, out v_supamt, out v_vat, out v_totamt, v_dc, BizMode.SALE);

                // GetSpecialPrice and GetMultiPrice report their result through the shared
                // FnPrice.LastPriceKind. That flag must therefore be read right after each call,
                // because the next call overwrites it.
                FnPrice.GetSpecialPrice(GVar.Db, pkcode, ccode, BizMode.SALE, _destDate, true);
                bool bkumkang = FnPrice.LastPriceKind == FnPrice.PriceKind.SPECIAL;

                FnPrice.GetMultiPrice(GVar.Db, pkcode, v_pricetype, BizMode.SALE, ocode, v_price1, v_price2, v_price3, false, false);
                bool bMulti = FnPrice.LastPriceKind == FnPrice.PriceKind.MULTI;
                double aDcRate = CustomersTable.GetDcRate(GVar.Db, ccode, BizMode.SALE);

                // 할인가를 세팅한 경우 할인가를 1순위로 적용
                double aDcPrice = FnPrice.GetAllDiscount(GVar.Db, BizMode.SALE, _destDate, ccode, pkcode, aDcRate, v_qty, v_price, bkumkang, v_totamt, out bool v_bIsDcPrice, bMulti);

                if (v_bIsDcPrice)
                {
                    v_price = aDcPrice;
                    // A discount price recomputes the total as qty times the new price, even when
                    // the box-based total above was used.
                    v_totPrice = Math.Round((v_qty) * v_price, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero); // 2015-07-17 추가
                    FnPrice.GetAmtVatTot(v_totPrice, v_taxType, calType, out v_supamt, out v_vat, out v_totamt, v_dc, BizMode.SALE);
                }
                else
                {
                    // When there is no discount price, the returned value becomes the dc amount,
                    // and the amounts are split again from the unchanged total.
                    v_dc = aDcPrice;
                    FnPrice.GetAmtVatTot(v_totPrice, v_taxType, calType, out v_supamt, out v_vat, out v_totamt, v_dc, BizMode.SALE);
                }

                // Records which rule set the price: 3 for multi-price with the customer's price
                // number, 2 for special price, 1 for the normal customer price. Multi takes
                // precedence when both flags are set.
                if (bMulti)
                {
                    ProductTable.inputPriceType(_dtRowSaleDet, 3, "", v_pricetype, BizMode.SALE);
                }
                else
                {
                    if (bkumkang)
                    {
                        ProductTable.inputPriceType(_dtRowSaleDet, 2);
                    }
                    else
                    {
                        ProductTable.inputPriceType(_dtRowSaleDet, 1);
                    }
                }
            }

            // The detail row takes the master's midx as its parent key, and seq numbers the lines
            // within that master.
            _dtRowSaleDet["midx"] = _dtRowSaleMst["midx"];                      //매출마스터의 키값
            _dtRowSaleDet["seq"] = _iSeq;                                       //시리얼
            _dtRowSaleDet["pcode"] = _nRow_Prod["pcode"];
            _dtRowSaleDet["pname"] = _nRow_Prod["pname"];
            _dtRowSaleDet["pnorm"] = _nRow_Prod["pnorm"];
            _dtRowSaleDet["qty"] = v_qty;
            _dtRowSaleDet["price"] = v_price;
            _dtRowSaleDet["sup_amt"] = v_supamt;                                //공급가 = 단가 * 수량(원단위 절삭)
            _dtRowSaleDet["vat"] = v_vat;                                       //부가세
            _dtRowSaleDet["dc"] = v_dc;
            _dtRowSaleDet["tot_amt"] = v_totamt;                                //합계금액(공급가에 부가세, DC금액(반올림)
            _dtRowSaleDet["tax_type"] = _nRow_Prod["tax_type"];

            _dtRowSaleDet["box_qty"] = _nRow_Prod["box_qty"];
            _dtRowSaleDet["bowl_qty"] = _nRow_Prod["bowl_qty"];
            _dtRowSaleDet["pce_qty"] = _nRow_Prod["pce_qty"];
            _dtRowSaleDet["scode"] = _nRow_Prod["scode"];

            _dtRowSaleDet["remarks"] = "대기송장 주문자료";                                   //적요
            _dtRowSaleDet["consignee_name"] = _nRow_Prod["consignee_name"];
            _dtRowSaleDet["consignee_zipcode"] = _nRow_Prod["consignee_zipcode"];
            _dtRowSaleDet["consignee_addr_m"] = _nRow_Prod["consignee_addr_m"];
            _dtRowSaleDet["consignee_addr_d"] = _nRow_Prod["consignee_addr_d"];
            _dtRowSaleDet["consignee_telno"] = _nRow_Prod["consignee_telno"];
            _dtRowSaleDet["consignee_hpno"] = _nRow_Prod["consignee_hpno"];
            _dtRowSaleDet["transport_msg"] = _nRow_Prod["transport_msg"];
            // The tracking number is taken from invoiceno_det_moto on the invoice line.
            _dtRowSaleDet["tracking_number"] = _nRow_Prod["invoiceno_det_moto"];
            _dtRowSaleDet["input_type"] = DataInputPath.ORDER_EXPORT;           //자료입력경로

            _dtRowSaleDet["data_creator"] = GVar.LoginUser.UserCode;            //데이터생성자
            _dtRowSaleDet["data_updater"] = GVar.LoginUser.UserCode;            //데이터수정자


            // cost_self is filled only if the target schema has that column. It is looked up by
            // product code and the master's office code.
            if (_dtRowSaleDet.Table.Columns.Contains("cost_self"))
                _dtRowSaleDet["cost_self"] = ((SaleDetTable)_dbSaleDet).selectBuyprice(int.Parse(_dtRowSaleDet["pcode"].ToString()), int.Parse(_dtRowSaleMst["ocode"].ToString()));

            // Validation failures are logged with the orderer's name, plus the validator's message
            // when it is not empty, and stop the invoice.
            if (_dbSaleDet.IsValidInput(SaveMode.ADDNEW, _dtRowSaleDet) == false)
            {
                if (_dbSaleDet.LastInvalidErrMessage != string.Empty)
                {
                    SetErrDataTable(_nRow_Prod, "주문자 : [" + _nRow_Prod["order_name"].ToString() + "] 매출등록시 유효성점검실패[" + _dbSaleDet.LastInvalidErrMessage + "]");
                }
                else
                {
                    SetErrDataTable(_nRow_Prod, "주문자 : [" + _nRow_Prod["order_name"].ToString() + "] 매출등록시 유효성점검실패");
                }
                return false;
            }

            // The master row is passed along with the detail so that the insert can relate the
            // two.
            if (!_dbSaleDet.InsertRow(_dtRowSaleDet, _dtRowSaleMst, true)) return false;

            // Writes the new sale midx and seq onto the matching invoice line, found by the line's
            // midx and seq.
            InsertSLSale_Det(_dtRowSaleDet, _nRow_Prod, false);

            // 20241107 동기화 SMS 처리 로직  :  대기송장 품목에서 동기화가 된 거만 문자를 넘기도록 변경 
            // 연동시켜서 원출고에서 대기송장 만들어진 것만 처리 ==>  이미 출고 작성된건은 동기화가 안됨  원출고 넘기면서 대기송장 삭제 연동

            // 원출고에서 대기송장 만들어진 것만 처리 ==> 이전 자료는 동기화가 안됨  원출고 넘기면서 대기송장 삭제 연동

            int iSeqNum = GMod.ConvertToInt(_nRow_Prod["seq"]);
            double dqty = v_qty;
            InsertSaleMk(_saleStayTable, _dtRowSaleDet, iSeqNum, dqty, _nRow);

            return true;
        }

        /// <summary>
        /// Sets or clears midx_sale on marsa_sale_invoiceno_m for the invoice row's midx. With
        /// _bDelYn true it writes null and never reads _SaleMst, which is why the cancel path
        /// passes null. After the update it mirrors the value into the in-memory row and accepts
        /// the change.
        /// </summary>
        private bool InsertSLSale_Mst(System.Data.DataRow _SaleMst, DataRow _nRowMarsa, bool _bDelYn = false)
        {
            string _szQry = string.Empty;

            _szQry = "UPDATE marsa_sale_invoiceno_m AS a SET";
            if (_bDelYn)
            {
                _szQry += " a.midx_sale = " + "null";
            }
            else
            {
                _szQry += " a.midx_sale = " + GMod.ConvertToInt(_SaleMst["midx"]).ToString();
            }
            // Assigning data_updated to itself leaves that column's stored value as it was, while
            // the statement still changes midx_sale.
            _szQry += " , a.data_updated = a.data_updated";

            _szQry += " WHERE";
            _szQry += " a.midx = " + GMod.ConvertToInt(_nRowMarsa["midx"]).ToString();

            // Only a negative result from ExecuteNonQuery counts as failure. Zero matched rows
            // still continue and update the grid row.
            if (GVar.Db.ExecuteNonQuery(_szQry) < 0) return false;

            if (_bDelYn)
            {
                // The grid row gets 0 on cancel while the database gets null, so the eligibility
                // checks that compare against 0 and use int.Parse keep working on the row.
                _nRowMarsa["midx_sale"] = 0;
            }
            else
            {
                _nRowMarsa["midx_sale"] = _SaleMst["midx"];
            }
            // AcceptChanges marks the edited row as unchanged, so this write does not show up as a
            // pending edit in the grid's table.
            _nRowMarsa.AcceptChanges();
            return true;
        }

        /// <summary>
        /// Same pattern as InsertSLSale_Mst but for one invoice line: it sets or clears both
        /// midx_sale and seq_sale, matching on midx and seq. It does not touch any in-memory row.
        /// </summary>
        private bool InsertSLSale_Det(System.Data.DataRow _SaleDet, DataRow _nRowMarsa, bool _bDelYn = false)
        {
            string _szQry = string.Empty;

            _szQry = "UPDATE marsa_sale_invoiceno_d AS a SET";
            if (_bDelYn)
            {
                _szQry += " a.midx_sale = " + "null";
                _szQry += " , a.seq_sale = " + "null";

            }
            else
            {
                _szQry += " a.midx_sale = " + GMod.ConvertToInt(_SaleDet["midx"]).ToString();
                _szQry += " , a.seq_sale = " + GMod.ConvertToInt(_SaleDet["seq"]).ToString();
            }
            _szQry += " , a.data_updated = a.data_updated";

            _szQry += " WHERE";
            _szQry += " a.midx = " + GMod.ConvertToInt(_nRowMarsa["midx"]).ToString();
            _szQry += " AND a.seq = " + GMod.ConvertToInt(_nRowMarsa["seq"]).ToString();

            if (GVar.Db.ExecuteNonQuery(_szQry) < 0) return false;

            return true;
        }

        /// <summary>
        /// Cancels transfers. It requires delete rights on the sale screen first. A row is eligible
        /// when midx_sale is greater than 0. For each eligible row the sale records are removed,
        /// and then the header link is cleared.
        /// </summary>
        private void btnSaleDel_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.Auth.CheckAuth("SaleSaveUC", BizMode.SALE.ToString(), AuthorityType.DEL, false, true, true))
                return;

            m_dtTable_Err.Clear();
            if (!TransValid_Del()) return;
            if (MsgBox.ShowYesNo("정말 선택한 송장자료의 매출처리내역을 취소하시겠습니까?", "매출취소", false) == MessageBoxResult.No)
                return;

            double iTotMacro = double.Parse(dataGrid1.SelectedItems.Count.ToString());
            int iProcess = 0;
            int iTotal = 0;

            ProgressDialog wf = new ProgressDialog();
            wf.Show(Owner, "매출삭제중...", iTotMacro);

            this.Cursor = System.Windows.Input.Cursors.Wait;

            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (object drV in dataGrid1.SelectedItems)
                {
                    DataRow nRow = ((DataRowView)drV).Row;
                    if (int.Parse(nRow["midx_sale"].ToString()) > 0)
                    {
                        wf.Increase();
                        iTotal++;
                        // The header link is cleared only after DelExportSale returns true. The
                        // return value of InsertSLSale_Mst is not counted.
                        if (DelExportSale(nRow))
                        {
                            InsertSLSale_Mst(null, nRow, true);
                            iProcess++;
                        };
                    }
                }
            }
            this.Cursor = System.Windows.Input.Cursors.Arrow;

            wf.Close();

            if (iTotal == iProcess)
            {
                FloatMsg.Show("※ 처리대상 " + iTotal.ToString() + "건 중 " + iProcess.ToString() + "건 성공", this);
                this.dataGrid1.Focus();
            }
            else
            {
                ShowErrDataTable("※ 처리대상 " + iTotal.ToString() + "건 중 " + iProcess.ToString() + "건 성공");
            }
        }

        /// <summary>
        /// Mirrors TransValid for cancelling: it accepts once any selected row has midx_sale
        /// greater than 0.
        /// </summary>
        private bool TransValid_Del()
        {
            int iProc = 0;
            if (m_dtTable == null)
            {
                System.Windows.MessageBox.Show("검색된 송장자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }
            if (dataGrid1.SelectedItems.Count == 0)
            {
                System.Windows.MessageBox.Show("[매출삭제] 처리할 송장자료를 선택하여 주십시오.", Properties.Resources.Str01055);
                return false;
            }
            iProc = 0;
            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (object drV in dataGrid1.SelectedItems)
                {
                    DataRow nRow = ((DataRowView)drV).Row;
                    if (int.Parse(nRow["midx_sale"].ToString()) > 0)
                    {
                        iProc++;
                        break;
                    }
                }
            }
            if (iProc == 0)
            {
                System.Windows.MessageBox.Show("[매출삭제] 할 자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Removes the sale linked to one invoice row. It reads every seq in sale_d for that sale
        /// midx and reports an error when the query returns null or no rows. It deletes the details
        /// one by one and stops at the first DeleteRow that returns false. The master is removed
        /// only when a fresh count finds no sale_d rows left, so after a partial delete the master
        /// stays.
        /// </summary>
        private bool DelExportSale(DataRow _dtRow)
        {
            System.Data.DataTable tbl = null;
            string _szQry = string.Empty;

            _szQry = "SELECT a.seq FROM sale_d AS a WHERE a.midx = " + GMod.ConvertToInt(_dtRow["midx_sale"]).ToString();

            tbl = GVar.Db.GetDataTable(_szQry, true, false);
            if (tbl == null)
            {
                SetErrDataTable(_dtRow, "매출번호 : [" + _dtRow["midx_sale"].ToString() + "] 자료가 없습니다.");
                return false;
            }
            else
            {
                if (tbl.Rows.Count == 0)
                {
                    SetErrDataTable(_dtRow, "매출번호 : [" + _dtRow["midx_sale"].ToString() + "] 자료가 없습니다.");
                    return false;
                }
                else
                {
                    TableBase m_dbSaleMst = new SaleMstTable(GVar.Db, BizMode.SALE);
                    TableBase m_dbSaleDet = new SaleDetTable(GVar.Db, BizMode.SALE);

                    for (int i = 0; i < tbl.Rows.Count; i++)
                    {
                        if (!m_dbSaleDet.DeleteRow(_dtRow["midx_sale"].ToString(), tbl.Rows[i]["seq"].ToString(), true)) break;
                    }
                    if (GVar.Db.GetRowCount("sale_d", "midx = " + GMod.ConvertToInt(_dtRow["midx_sale"]).ToString(), true) == 0)
                    {
                        ((SaleMstTable)m_dbSaleMst).DeleteEmptyMaster(int.Parse(_dtRow["midx_sale"].ToString()));
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Rebuilds a comma list without the entries that exactly equal keyword. The match is
        /// case-sensitive and does not trim spaces, so "a,b,a" with keyword "a" gives "b", while
        /// "a, b" with keyword "b" stays unchanged.
        /// </summary>
        private string RemoveKeywordFromCommaSeparatedList(string text, string keyword)
        {
            // 콤마를 기준으로 문자열 분리
            string[] parts = text.Split(',');

            // LINQ를 사용하여 특정 키워드를 제외한 항목들을 선택
            string[] result = parts.Where(part => part != keyword).ToArray();

            // 남은 항목들을 다시 콤마로 구분된 문자열로 결합
            return string.Join(",", result);
        }

        /// <summary>
        /// Split always yields at least one element, so an empty text returns an empty string and
        /// "x,y" returns "x".
        /// </summary>
        private string GetFirstItemFromCommaSeparatedList(string text)
        {
            // 콤마를 기준으로 문자열 분리
            string[] parts = text.Split(',');

            // 배열이 비어 있지 않은 경우, 첫 번째 항목을 반환
            return parts.Length > 0 ? parts[0] : string.Empty;
        }

        /// <summary>
        /// Bulk-sets packing inspection to done. A row is eligible when inspection_type is 0 and
        /// midx_sale is 0. The row value is set to 1 before ChangeFrtAndBox is called with the
        /// column name, so that call sees the new value.
        /// </summary>
        private void btnSelectedInspectionComplete_Click(object sender, RoutedEventArgs e)
        {
            m_dtTable_Err.Clear();
            if (!TransValid_SelectedInspectionComplete()) return;
            if (MsgBox.ShowYesNo("정말 선택한 자료의 패킹검수여부를 완료로 변경하시겠습니까?\n수동변경 시 검수자료가 남지 않습니다.", "일괄 패킹검수완료", false) == MessageBoxResult.No)
                return;

            double iTotMacro = double.Parse(dataGrid1.SelectedItems.Count.ToString());
            int iProcess = 0;
            int iTotal = 0;

            ProgressDialog wf = new ProgressDialog();
            wf.Show(Owner, "패킹검수완료중...", iTotMacro);

            this.Cursor = System.Windows.Input.Cursors.Wait;
            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (object drV in dataGrid1.SelectedItems)
                {
                    DataRow nRow = ((DataRowView)drV).Row;
                    if ((int.Parse(nRow["inspection_type"].ToString()) == 0) && (int.Parse(nRow["midx_sale"].ToString()) == 0))
                    {
                        wf.Increase();
                        iTotal++;
                        nRow["inspection_type"] = 1;
                        if (ChangeFrtAndBox(nRow, "inspection_type", true))
                        {
                            iProcess++;
                        }
                    }
                }
            }
            this.Cursor = System.Windows.Input.Cursors.Arrow;
            wf.Close();

            if (iTotal == iProcess)
            {
                FloatMsg.Show("※ 처리대상 " + iTotal.ToString() + "건 중 " + iProcess.ToString() + "건 성공", this);
                this.dataGrid1.Focus();
            }
            else
            {
                ShowErrDataTable("※ 처리대상 " + iTotal.ToString() + "건 중 " + iProcess.ToString() + "건 성공");
            }

        }

        /// <summary>
        /// Same check as TransValid, but it accepts on a row with inspection_type 0 and no linked
        /// sale.
        /// </summary>
        private bool TransValid_SelectedInspectionComplete()
        {
            int iProc = 0;
            if (m_dtTable == null)
            {
                System.Windows.MessageBox.Show("검색된 송장자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }
            if (dataGrid1.SelectedItems.Count == 0)
            {
                System.Windows.MessageBox.Show("[패킹검수완료] 처리할 송장자료를 선택하여 주십시오.", Properties.Resources.Str01055);
                return false;
            }
            iProc = 0;

            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (object drV in dataGrid1.SelectedItems)
                {
                    DataRow nRow = ((DataRowView)drV).Row;
                    if ((int.Parse(nRow["inspection_type"].ToString()) == 0) && (int.Parse(nRow["midx_sale"].ToString()) == 0))
                    {
                        iProc++;
                        break;
                    }
                }
            }
            if (iProc == 0)
            {
                System.Windows.MessageBox.Show("[패킹검수완료] 할 자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Saves the sort choice under the form setting key. An event with no removed items, such
        /// as the first selection, and any event that arrives before the controls are initialized
        /// are ignored, so loading the saved value does not write it back.
        /// </summary>
        private void cmbOrderBy_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            if (m_bIsInitControls == false) return;

            m_cfgForm.SetValue("정렬조건", this.cmbOrderBy.SelectedIndex.ToString());
        }

        /// <summary>
        /// Builds m_dtTable_PlayAuto from the selection. Each selected row needs both a bundle_no
        /// and an invoiceno_det_moto. A comma-separated bundle_no gives one row per part, for
        /// example "A1,B2" with invoice 123 gives two rows that both carry 123. Both work tables
        /// are cleared first, so only this selection is sent.
        /// </summary>
        private void btnPlayAuto_Click(object sender, RoutedEventArgs e)
        {
            if (m_dtTable == null)
            {
                System.Windows.MessageBox.Show("검색된 자료가 없습니다.", Properties.Resources.Str01055);
                return;
            }

            if (dataGrid1.SelectedItems.Count == 0)
            {
                System.Windows.MessageBox.Show("처리할 자료가 선택되지 않았습니다.", Properties.Resources.Str01055);
                return;
            }

            m_dtTable_PlayAuto.Clear();
            m_dtTable_Err_PlayAuto.Clear();

            foreach (object drV in dataGrid1.SelectedItems)
            {
                DataRow nRow = ((DataRowView)drV).Row;

                // Rows missing either value are skipped without a message. Only a completely empty
                // result is reported.
                if ((nRow["bundle_no"].ToString() != string.Empty) && nRow["invoiceno_det_moto"].ToString() != string.Empty)
                {
                    string[] mix_no = nRow["bundle_no"].ToString().Split(',');

                    for (int i = 0; i < mix_no.Length; i++)
                    {
                        System.Data.DataRow _dtRow = m_dtTable_PlayAuto.NewRow();
                        _dtRow["bundle_no"] = mix_no[i];
                        _dtRow["invc_no"] = nRow["invoiceno_det_moto"].ToString();
                        m_dtTable_PlayAuto.Rows.Add(_dtRow);
                    }
                }
            }

            if (m_dtTable_PlayAuto.Rows.Count == 0)
            {
                System.Windows.MessageBox.Show("[송장출력]을 처리할 자료가 선택되지 않았습니다.", Properties.Resources.Str01055);
                return;
            }

            PlayAuto_Trans_Invoice_Multi();
        }



        #endregion
    }
}

/*
 * Handles edits to the sale or shipment detail grid and a few related screen actions.
 * ProdCellValueChanged is the core: a newly added row is inserted, creating the master first if
 * needed and walking through any batch of found products, while an existing row passes a series of
 * gate checks before UpdateDetail; afterwards the master's data_updated column is touched.
 * Box-price edits go through CellValueChanged_Box_Price, which recomputes the row's amounts and
 * calls SaveSpecialPrice before possibly saving a new base price, so bNewSpecialPriceYN set there
 * is read right after. m_InsertedSeq1/m_InsertedSeq2 carry the seq range of the last insert pass
 * into later edits of existing rows.
 */
#region using DLL Import

using System;
using System.Data;
using System.Text;
using System.Windows;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Core;
using System.Windows.Automation.Peers;
using MjLib;
using MjWpfForms;
using J3Main.DbObject;

#endregion

namespace J3Main
{
    #region partial class

    /// <summary>
    /// SaleSaveUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SaleSaveUC : MdiChildCommon
    {
        #region cell value changed

        /// <summary>
        /// _iIndex is the edited row's position in m_dtTableDet; the method branches on RowState,
        /// inserting Added rows and updating all others.
        /// </summary>
        void ProdCellValueChanged(int _iIndex, DataRow _nRow, DataTable _dtTable)
        {
            DataRow row = _nRow;

            // When the slip may not be edited, the change is undone; under AddonWeblink a null,
            // deleted or detached row returns before RowRejectChanges is reached.
            if (!CheckEditable(0, true, true))
            {
                //2022-07-08 commit 처리(weblink 라벨 출력 처리용)
                if (GVar.ConfigDB.AddonWeblink)
                {
                    if (row == null || row.RowState == DataRowState.Deleted || row.RowState == DataRowState.Detached)
                    {
                        return;
                    }
                }

                RowRejectChanges(row, _iIndex);
                return;
            }

            // List index of the edited row, used to read m_dtTableDet; the caller passes it as such.
            int Rowindex = _iIndex;

            // Added rows are brand-new detail lines that still have to be written to the database.
            if (row.RowState == DataRowState.Added)
            {
                #region 사용설정 : 미등록재고시 판매제한
                StringBuilder cq = new StringBuilder();
                // The stock check runs only for non-admin users lacking this permission; the query
                // lists the child products when pcode is a set product.
                if (GVar.Auth.CheckAuth("SaleSaveNotRegisterForNoStock", AuthorityType.VIEW_OR_USE, false, true, false) == false
                    && GVar.LoginUser.IsAdmin == false)
                {
                    cq.Append("SELECT pm.code, pm.name FROM product_m AS pm ");
                    cq.Append(" INNER JOIN (");
                    cq.Append(" SELECT p.child_pcode FROM product_set AS p");
                    cq.Append(" WHERE");
                    // pcode is converted to an int before it is formatted, so the query receives a
                    // number.
                    cq.AppendFormat(" p.parent_pcode = {0}", GMod.ConvertToInt(row["pcode"].ToString()));
                    cq.Append(" ) AS pp ON pm.code = pp.child_pcode");

                    DataTable syncTable = GVar.Db.GetDataTable(cq.ToString(), true, false);
                    // For a set, every child must have stock in the row's storehouse at the user's
                    // office; the first child that fails rejects the whole row and its name is
                    // shown with the message.
                    if (syncTable.Rows.Count > 0)
                    {
                        for (int i = 0; i <= syncTable.Rows.Count - 1; i++)
                        {
                            if (ChecKCurrentQty(GMod.ConvertToInt(syncTable.Rows[i]["code"].ToString()), GMod.ConvertToInt(row["scode"].ToString()), GVar.LoginUser.OfficeCode) == false)
                            {
                                MsgBox.ShowInformation(syncTable.Rows[i]["name"].ToString() + "\n" + J3Main.Properties.Resources.Str10122, "");
                                RowRejectChanges(row, dataGrid1.View.FocusedRowHandle);
                                return;
                            }
                        }
                    }
                    else
                    {
                        // A product with no children is checked on its own code instead.
                        if (ChecKCurrentQty(GMod.ConvertToInt(row["pcode"].ToString()), GMod.ConvertToInt(row["scode"].ToString()), GVar.LoginUser.OfficeCode) == false)
                        {
                            MsgBox.ShowInformation(J3Main.Properties.Resources.Str10122, "");
                            RowRejectChanges(row, dataGrid1.View.FocusedRowHandle);
                            return;
                        }
                    }
                }
                #endregion

                // MasterIndex of -1 means no master row exists yet, so it is created from this
                // row's tot_amt; if that fails the row is dropped and a fresh empty row is
                // appended so the grid still has an entry line.
                if (MasterIndex == -1)
                {
                    if (InsertMaster((double)row["tot_amt"]) == false)
                    {
                        row.Delete();
                        AddNewRow(-1);
                        return;
                    }
                }

                #region 입력 날짜가 결산일 이전인지 체크
                // The settlement-date check applies only for these two database users, and only in
                // SALE mode when editing a master that already existed.
                if (GVar.Db.DbUser.Equals("garvavex")
                    || GVar.Db.DbUser.Equals("zenvavio"))
                {
                    if (m_bizMode == BizMode.SALE && m_isNewMaster == false)
                    {
                        if (m_dtRowMst != null)
                        {
                            DateTime settlemonth = (DateTime)m_dtRowMst["dealdate"];
                            if (CheckSettlementDayOverSaleInput(settlemonth) == false)
                            {
                                RowRejectChanges(row, _iIndex);
                                return;
                            }
                        }
                    }
                }
                #endregion

                // iProgressIndex walks down m_dtTableDet from the edited row; each further found
                // product is loaded into the next row.
                Int32 iProgressIndex = Rowindex;

                ProgressDialog pBar = null;
                // A progress dialog is shown only when more than one product was found.
                if (m_prodFindedTable != null && m_prodFindedTable.Rows.Count > 1)
                {
                    pBar = new ProgressDialog();
                    pBar.Show(this.Owner, J3Main.Properties.Resources.Str04074, m_prodFindedTable.Rows.Count);
                }

                int InsertingCnt = 0;
                int iLastInsIndex = iProgressIndex;
                int iFindedIndex = 0;
                DataRow nRow = row;
                // Each pass validates, optionally prompts, assigns a storehouse, inserts and then
                // moves on. Example: edited row 5 is the last of 6 rows and 3 products were found;
                // pass 1 inserts row 5 and appends row 6, InputProduct fills row 6 with found[1],
                // pass 2 inserts it and appends row 7, pass 3 inserts row 7 and appends an empty
                // row 8, then iFindedIndex reaches 3 and the loop ends with InsertingCnt 3.
                while (true)
                {
                    // Invalid input cancels the edit and stops the loop; rows already inserted in
                    // earlier passes stay inserted.
                    if (m_dbDet.IsValidInput(SaveMode.ADDNEW, nRow) == false)
                    {
                        if (m_dbDet.LastInvalidErrMessage != string.Empty) System.Windows.MessageBox.Show(m_dbDet.LastInvalidErrMessage);
                        else System.Windows.MessageBox.Show(J3Main.Properties.Resources.Str03985);
                        nRow.CancelEdit();
                        break;
                    }

                    #region 전표 수정시, 발행이력이 있으면 알림(2022-01-11)
                    // For these two database users in SALE mode the prompt reads receipt_print_cnt
                    // from the first edited row, row, on every pass; answering No rejects it and
                    // leaves the method.
                    if (m_bizMode == BizMode.SALE)
                    {
                        if (GVar.Db.DbUser == "pelreria" || GVar.Db.DbUser == "bratatra")
                        {
                            if (row != null)
                            {
                                if (row["receipt_print_cnt"].ToString() != "0")
                                {
                                    if (MsgBox.ShowYesNo("이미 발행된 거래명세표가 있습니다. \n그래도 수정하시겠습니까? \n인쇄횟수: " + row["receipt_print_cnt"].ToString() + "회", "명세표 발행", false) == MessageBoxResult.No)
                                    {
                                        RowRejectChanges(row, _iIndex);
                                        return;
                                    }

                                }
                            }
                        }
                    }

                    #endregion

                    #region 자동 창고 배치 시스템 :
                    // With automatic storehouse assignment, a positive code from
                    // GetProductStoreHouse overrides scode and sname; zero or -1 keeps what the
                    // row already had.
                    if (GVar.ConfigDB.OptSetProdScode)
                    {
                        int WhereCode = -1;
                        string StoreName = string.Empty;

                        //판매처 코드 추가
                        WhereCode = m_dbProdXStore.GetProductStoreHouse(GVar.Db, m_bizMode, GMod.ConvertToInt(nRow["pcode"]), GMod.ConvertToInt(this.m_dtRowMst["ocode"]), GMod.ConvertToInt(this.fbCustomer.Code), out StoreName);
                        if (WhereCode > 0)
                        {
                            nRow["scode"] = WhereCode;
                            nRow["sname"] = StoreName;
                        }
                    }
                    #endregion

                    // A failed insert stops the loop before the counters move, so InsertingCnt and
                    // iLastInsIndex describe only the rows actually written.
                    if (m_dbDet.InsertRow(nRow, m_dtRowMst, true) == false)
                    {
                        break;
                    }
                    RefreshRowStock(nRow);
                    InsertingCnt++;
                    iLastInsIndex = iProgressIndex;

                    // On the last row a blank row is appended; otherwise a row is added after the
                    // current one only if more found products remain.
                    if (iProgressIndex == m_dtTableDet.Rows.Count - 1) //마지막 행일 경우
                    {
                        AddNewRow(-1);
                    }
                    else
                    {
                        if (m_prodFindedTable != null && iFindedIndex < m_prodFindedTable.Rows.Count - 1)
                        {
                            AddNewRow(iProgressIndex + 1);
                        }
                    }

                    // Sums are refreshed after every insert so the footer stays current during a
                    // batch.
                    AddSumGridSale();


                    iFindedIndex++;
                    // A single entry with no found table, or a used-up found table, ends the loop
                    // here.
                    if (m_prodFindedTable == null || iFindedIndex >= m_prodFindedTable.Rows.Count) break;

                    iProgressIndex++;
                    nRow = m_dtTableDet.Rows[iProgressIndex];

                    // InputProduct fills the next row with the next found product; if it fails,
                    // the batch stops with the rows inserted so far.
                    if (InputProduct(iProgressIndex, m_prodFindedTable.Rows[iFindedIndex], false) == false) break;

                    if (pBar != null) pBar.Increase();
                }

                // When m_dbDet.m_bChkNewRow is false the method starts a new slip and returns,
                // skipping the progress close and the master update below.
                if (m_dbDet.m_bChkNewRow == false)
                {
                    DoNewSlip(true);
                    return;
                }
                else
                {
                    if (pBar != null) pBar.Close();
                    // m_InsertedSeq1 and m_InsertedSeq2 hold the KeyField2 range just inserted; in
                    // the example above, rows 5 to 7 give iLastInsIndex 7, and 7 - 3 + 1 = 5 is
                    // the first row, so both ends come from contiguous rows.
                    if (InsertingCnt == 1)
                    {
                        m_InsertedSeq1 = (int)m_dtTableDet.Rows[iLastInsIndex][m_dbDet.KeyField2];
                        m_InsertedSeq2 = m_InsertedSeq1;
                    }
                    else if (InsertingCnt > 1)
                    {
                        m_InsertedSeq1 = (int)m_dtTableDet.Rows[iLastInsIndex - InsertingCnt + 1][m_dbDet.KeyField2];
                        m_InsertedSeq2 = (int)m_dtTableDet.Rows[iLastInsIndex][m_dbDet.KeyField2];
                    }
                    // After a multi-row insert a form setting can send focus to the last row
                    // instead of refreshing stock and the detail panel.
                    if (InsertingCnt > 1 && m_cfgForm.GetValue("다중등록후새줄포커스", "False") == "True")
                    {
                        m_bMoveLastRow = true;
                    }
                    else
                    {
                        DisplayStock();
                        RefreshDetailPanel(tableView1.FocusedRowHandle);
                    }

                    #region 접수출고 리스트 매출추가버튼, 등록버튼(마지막 접수출고 생성)으로 자료 등록 후 라벨출력을 위한 함수
                    //접수출고 리스트 매출추가버튼, 등록버튼(마지막 접수출고 생성)으로 자료 등록 후 라벨출력을 위한 함수
                    SaleManageUC.SendDataChangedMsg(m_bizMode, 1);
                    #endregion

                    #region 마이너스재고 특수기능
                    if (GVar.ConfigDB.AddonMarsaYn)
                    {
                        if (m_bizMode == BizMode.SALE && m_cfgForm.GetValue("마이너스재고특수기능", "False") == "True")
                        {
                            // iFindedIndex counts completed insert passes, so this runs only when
                            // exactly one pass finished.
                            if (iFindedIndex == 1)
                            {
                                Marsh_StockSpecialF(nRow);
                            }
                        }
                    }
                    #endregion
                }
                
            }

            #region 기존행(ROW) 수정
            else
            {
                #region 매수 연동 된 자료일 경우 수정 불가 :: 2023.10.30
                // Rows marked as synced by the out_sync_yn_allalor column cannot be edited while
                // bAllalor2023 is set; int.Parse throws if that column does not hold a number.
                if (bAllalor2023 && int.Parse(row["out_sync_yn_allalor"].ToString()) == 1)
                {
                    System.Windows.MessageBox.Show("입고처리 연동된 자료는 수정이 불가합니다.", "확인");
                    RowRejectChanges(row, _iIndex);
                    return;
                }
                #endregion

                // seq2 is the edited row's detail key, compared below with the range recorded by
                // the last insert pass.
                int seq2 = (int)m_dtTableDet.Rows[Rowindex][m_dbDet.KeyField2];

                #region 소비기한 체크
                // In mode 0 with the expiration addon, the row's expiration_midx must still allow
                // an update, or the edit is undone with the returned message.
                if (GVar.ConfigDB.AddonExpriation && (int)m_bizMode == 0)
                {
                    string msg = string.Empty;
                    if (DbObject.ExpriationStockTable.DBCheckUpdateOrDeleteYn(GVar.Db, 1, out msg, row["expriation_midx"].ToString(), false) == false)
                    {
                        System.Windows.MessageBox.Show(msg, "소비기한상품");
                        RowRejectChanges(row, _iIndex);
                        return;
                    }
                }
                #endregion

                #region 행 수정시, Lot입력여부 사용으로 인하여 사용된 상품에 대한 제어
                // Same gate for the Mj lot addon, keyed by mj_lot_midx.
                if (GVar.ConfigDB.AddonLotManage && (int)m_bizMode == 0)
                {
                    string msg = string.Empty;
                    if (DbObject.MjLotStockTable.DBCheckUpdateOrDeleteYn(GVar.Db, 1, out msg, row["mj_lot_midx"].ToString(), false) == false)
                    {
                        System.Windows.MessageBox.Show(msg, "로트번호상품");
                        RowRejectChanges(row, _iIndex);
                        return;
                    }
                }
                #endregion

                #region 행 수정시, 로트입력여부 사용 설정으로 인하여 사용 된 상품에 대한 제어
                // Same gate for the lot addon behind AddonBelnenor, keyed by lot_midx.
                if (GVar.ConfigDB.AddonBelnenor && (int)m_bizMode == 0)
                {
                    string msg = string.Empty;
                    if (DbObject.LotStockTable.DBCheckUpdateOrDeleteYn(GVar.Db, 1, out msg, row["lot_midx"].ToString(), false) == false)
                    {
                        System.Windows.MessageBox.Show(msg, "로트관리상품");
                        RowRejectChanges(row, _iIndex);
                        return;
                    }
                }
                #endregion

                // Unless the form setting turns the question off, editing a row outside the last
                // inserted range asks for confirmation; with a range of 5 to 7, editing seq 6 goes
                // through silently while seq 3 prompts.
                if (m_cfgForm.GetValue("전표수정묻지않기", "False") == "False")
                {
                    if ((seq2 < m_InsertedSeq1 || seq2 > m_InsertedSeq2))
                    {
                        if (MsgBox.ShowYesNo(J3Main.Properties.Resources.Str08078, "", true) == MessageBoxResult.No)
                        {
                            RowRejectChanges(row, _iIndex);
                            return;
                        }
                    }
                }

                #region 전표 수정시, 발행이력이 있으면 알림(2022-01-11)
                if (m_bizMode == BizMode.SALE)
                {
                    if (GVar.Db.DbUser == "pelreria" || GVar.Db.DbUser == "bratatra")
                    {
                        if (row != null)
                        {
                            if (row["receipt_print_cnt"].ToString() != "0")
                            {
                                if (MsgBox.ShowYesNo("이미 발행된 거래명세표가 있습니다. \n그래도 수정하시겠습니까? \n인쇄횟수: " + row["receipt_print_cnt"].ToString() + "회", "명세표 발행", false) == MessageBoxResult.No)
                                {
                                    RowRejectChanges(row, _iIndex);
                                    return;
                                }

                            }
                        }
                    }
                }

                #endregion

                // A row that is Unchanged but still holds a Proposed version has an open edit
                // whose value returned to the original; EndEdit closes it before the update.
                if (row.RowState == DataRowState.Unchanged && row.HasVersion(DataRowVersion.Proposed))// 수량 수자 바꿨다가 원래대로 넣으면 여기로 들어옴
                {
                    row.EndEdit();
                }

                int iPcode = (int)row["pcode"];

                //재고창고 배정 판매처별로 선택
                int iStoreSaleCode = fbCustomer.GetCodeToInt(0);

                #region 자동 창고 배치 시스템 :
                // Storehouse assignment for existing rows uses the row's own ocode and the
                // selected customer code, defaulting to 0 when none is chosen.
                if (GVar.ConfigDB.OptSetProdScode)
                {
                    int WhereCode = -1;
                    string StoreName = string.Empty;

                    //판매처 코드 추가
                    WhereCode = m_dbProdXStore.GetProductStoreHouse(GVar.Db, m_bizMode, iPcode, GMod.ConvertToInt(row["ocode"]), GMod.ConvertToInt(iStoreSaleCode), out StoreName);
                    if (WhereCode > 0)
                    {
                        row["scode"] = WhereCode;
                        row["sname"] = StoreName;
                    }
                }
                #endregion
                // If the detail update fails the row's changes are rolled back and the master is
                // not touched.
                if (UpdateDetail(row, "pname", Rowindex) == false)
                {
                    row.RejectChanges();
                    return;
                }
            }
            #endregion

            // Taken together, data_updated is set for every existing master, and for a newly
            // created master only when AddonWeblink is on.
            if (m_isNewMaster == false)
            {
                UpdateMaster("data_updated");
            }

            #region 새글 등록시 마스터의 data_updated 컬럼값 수정하도록 수정 :: weblink(2022-04-14)
            if (m_isNewMaster == true && GVar.ConfigDB.AddonWeblink == true)
            {
                UpdateMaster("data_updated");
            }
            #endregion
        }

        #endregion

        #region public method
        #region ReturnSameProdDataTable

        /// <summary>
        /// Takes the first row of a product search result, shows its code and name in fbProduct,
        /// keeps the row in Tag and runs the after-find handler as if the user had searched; a null
        /// or empty table does nothing and further rows are ignored.
        /// </summary>
        public void ReturnSameProdDataTable(DataTable _dtTable)
        {
            if (_dtTable == null || _dtTable.Rows.Count == 0) return;

            DataRow oFRow = _dtTable.Rows[0];
            fbProduct.SetTextCode(oFRow["code"].ToString(), oFRow["name"].ToString());
            fbProduct.Tag = oFRow;
            fbProduct_AfterFind(fbProduct, true);
        }

        #endregion
        #endregion

        #region method

        #region 출고확정 보여주기

        /// <summary>
        /// Shows the shipping-confirmation time only with AddonSaleOutResult in SALE mode;
        /// otherwise txtSaleOut is left as it is.
        /// </summary>
        public void ViewSaleOut()
        {
            if (GVar.ConfigDB.AddonSaleOutResult && m_bizMode == BizMode.SALE)
            {
                if (txtMidx.Text == "")
                {
                    txtSaleOut.Text = "";
                }
                else
                {
                    string sql = string.Empty;
                    string data_created = string.Empty;

                    // The midx text is converted to an int before it goes into the query; an empty
                    // scalar result clears the label.
                    sql = "SELECT a.data_created FROM sale_out AS a WHERE a.midx = " + GMod.ConvertToInt(txtMidx.Text).ToString();
                    data_created = GVar.Db.ExecuteScalar(sql, true);
                    if (data_created != "")
                    {
                        txtSaleOut.Text = "출고확정(" + data_created + ")";
                    }
                    else
                    {
                        txtSaleOut.Text = "";
                    }

                }
            }
        }

        #endregion

        #region cell valu changed box price

        /// <summary>
        /// Recomputes a row after its box price changes. Unit price is box_price / packqty rounded
        /// to 4 places, and tot_amt = box_qty × box_price + bowlpackqty × bowl_qty × price +
        /// pce_qty × price. Example: box_price 12000 and packqty 12 give price 1000; box_qty 2,
        /// bowlpackqty 3, bowl_qty 1 and pce_qty 4 give 24000 + 3000 + 4000 = 31000. The method
        /// always returns true.
        /// </summary>
        private bool CellValueChanged_Box_Price(DataRow _dtRow)
        {
            TaxType tx = (TaxType)Convert.ToSByte(_dtRow["tax_type"]);

            TaxCalculateType txCalc = (TaxCalculateType)cmbVattype.SelectedIndex;

            int ipcode = (int)_dtRow["pcode"];
            int ipackqty = (int)_dtRow["packqty"];
            int ibowlpackqty = (int)_dtRow["bowlpackqty"];

            double qty = (double)_dtRow["qty"];
            double box_qty = (double)_dtRow["box_qty"];
            double bowl_qty = (double)_dtRow["bowl_qty"];
            double pce_qty = (double)_dtRow["pce_qty"];

            double nPrice = (double)_dtRow["price"];
            double supply_amt, vat, tot_amt;


            // Any discount is cleared, since the amounts are rebuilt from the new box price.
            if ((double)_dtRow["dc"] != 0) _dtRow["dc"] = 0;

            if ((int)_dtRow["packqty"] > 0)
            {
                nPrice = Math.Round((double)_dtRow["box_price"] / ipackqty, 4, MidpointRounding.AwayFromZero);
                _dtRow["price"] = nPrice;
            }
            else
            {
                // With packqty 0 the unit price equals the box price; it is written to the row
                // further down.
                nPrice = Convert.ToDouble(_dtRow["box_price"]);
            }

            double nPrice2 = nPrice;


            #region BOX(박스)

            double amt_box_qty = box_qty * (double)_dtRow["box_price"];

            #endregion

            #region 단

            double amt_bowl_qty = ibowlpackqty * bowl_qty * nPrice;

            #endregion

            #region 낱

            double amt_pce_qty = pce_qty * nPrice;

            #endregion

            #region tot_amt

            tot_amt = amt_box_qty + amt_bowl_qty + amt_pce_qty;
            // GetPriceAmtVatByTotal splits tot_amt into supply amount and VAT by tax type and VAT
            // mode; its price output is thrown away so the derived unit price is kept.
            DbObject.FnPrice.GetPriceAmtVatByTotal(tot_amt, qty, tx, txCalc, out nPrice, out supply_amt, out vat);
            nPrice = nPrice2;
            _dtRow["price"] = nPrice;
            _dtRow["sup_amt"] = supply_amt;
            _dtRow["vat"] = vat;
            _dtRow["tot_amt"] = tot_amt;
      
            #endregion

            // Only rows with pcode above 1 save special or base prices.
            if (ipcode > 1)
            {
                //특별단가 저장
                this.SaveSpecialPrice(_dtRow, nPrice);

                //단가를 0 원으로 변경안하였으면 해당 단가로 기본 단가 변경함.
                if (nPrice > 0)
                {
                    #region m_bizMode 사용 : 출고(0)인 경우 공급단가, 판매(1)인 경우 판매단가
                    // The base price is updated in SALE mode with OptCngBasicUnit_Sale, or in mode
                    // 0 with OptCngBasicUnit_Buy, each time only if its special-price exclusion
                    // option is off or SaveSpecialPrice just above did not save a new special
                    // price.
                    if ((m_bizMode == BizMode.SALE && GVar.ConfigDB.OptCngBasicUnit_Sale == true
                        && (GVar.ConfigDB.OptCngBasicUnit_Special_SaleExt == false
                        || bNewSpecialPriceYN == false))
                        ||
                        ((int)m_bizMode == 0 && GVar.ConfigDB.OptCngBasicUnit_Buy == true
                        && (GVar.ConfigDB.OptCngBasicUnit_Special_BuyExt == false
                        || bNewSpecialPriceYN == false)))
                    {
                        // Under AddonMarsaYn in mode 0 the base price changes only for a positive
                        // quantity; other modes and configurations save it unconditionally.
                        if (GVar.ConfigDB.AddonMarsaYn)
                        {
                            if ((int)m_bizMode == 0)
                            {
                                //해당 전표의 수량이 0보다 큰 경우만 기본단가 변경
                                if (qty > 0)
                                {
                                    //해당 제품의 기본단가를 지금입력단가로 변경
                                    DbObject.ProductTable.SaveBasePrice(GVar.Db, nPrice, ipcode, m_bizMode);
                                }
                            }
                            else
                            {
                                //해당 제품의 기본단가를 지금입력단가로 변경
                                DbObject.ProductTable.SaveBasePrice(GVar.Db, nPrice, ipcode, m_bizMode);
                            }
                        }
                        else
                        {

                            //해당 제품의 기본단가를 지금입력단가로 변경
                            DbObject.ProductTable.SaveBasePrice(GVar.Db, nPrice, ipcode, m_bizMode);


                        }


                        #region 구매원가 변경
                        // With AddonOneFood, office 1 and mode 0, the buy price is also pushed to
                        // all offices through m_dbFee.
                        if (GVar.ConfigDB.AddonOneFood && GVar.LoginUser.OfficeCode == 1 && (int)m_bizMode == 0)
                        {
                            m_dbFee.UpdateAllOfficeBuypriceByFee(ipcode, nPrice);
                        }
                        #endregion
                    }
                    #endregion

                }
            }

            return true;
        }
        #endregion

        #region 특별단가 저장
        /// <summary>
        /// 특별단가 수정(상품, 거래처, 제조사)
        /// </summary>
        private void SaveSpecialPrice(DataRow dtRowDet, double price)
        {
            // Exits early when special prices are off, or when they are restricted and the user ID
            // is not admin in any letter case.
            if (GVar.ConfigDB.OptUseSpecialPrice == false ||
                (
                GVar.ConfigDB.GetValue("기능제한_특별단가지정", "0") == "1" && GVar.LoginUser.UserID.ToLower() != "admin"))
            {
                return;
            }

            // A PC-level setting skips special prices for rows whose basic price is 0.
            if (GVar.ConfigPC.GetValue("기본매출가0특별단가생략", "False") == "True" && GetCurRowBasicPrice(dtRowDet) == 0)
                return;

            // The slip-level setting defaults to the company-level value, so both must be true to
            // force price type 0 and leave; early returns keep bNewSpecialPriceYN from the
            // previous call.
            var bWithOutSpecialPrice = Convert.ToBoolean(GVar.ConfigDB.GetValue("전표단가수정시특별단가적용안함", "False"));

            // 회사에서 기능제한함.
            if (Convert.ToBoolean(GVar.ConfigDB.GetValue("전표단가수정시특별단가적용안함", "False")) &&
                Convert.ToBoolean(GVar.ConfigDB.GetValue("전표단가수정시특별단가적용안함_전표", bWithOutSpecialPrice.ToString())))
            {
                DbObject.ProductTable.inputPriceType(dtRowDet, 0);
                return;
            }

            // Reset here so that only a successful save in this call can make it true.
            bNewSpecialPriceYN = false;
            int ocode = 1;
            string SpecialPriceHiddenCheckQuery = "";
            // The office comes from the office combo under AddonMarsaYn, otherwise from the
            // logged-in user.
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                ocode = (int)cmbOffice.SelectedValue;
            }
            else
            {
                ocode = GVar.LoginUser.OfficeCode;
            }
            bool hiddenCondition = false;
            // An office flagged to hide special prices gets no prompt and price type 0.
            if (GVar.ConfigDB.AddonSpecialPriceSetHidden)
            {
                SpecialPriceHiddenCheckQuery = string.Format("SELECT o.special_Price_hidden FROM offices AS o WHERE o.code = {0}", ocode);
                hiddenCondition = Convert.ToBoolean(GVar.Db.ExecuteScalar(SpecialPriceHiddenCheckQuery, false));
            }
            if (!hiddenCondition)
            {
                if (GVar.ConfigDB.AddonMarsaYn) //특별단가관리(2021.04.09)
                {
                    // In this path a zero price skips the prompt and leaves pricetype unchanged,
                    // though it is still written back below.
                    if (price != 0)
                    {
                        if (MsgBox.ShowYesNo(J3Main.Properties.Resources.Str04371, J3Main.Properties.Resources.Str02113, true) == MessageBoxResult.Yes)
                        {
                            DateTime settlemonth = (DateTime)m_dtRowMst["dealdate"];
                            int Newpcode = (int)dtRowDet["pcode"];
                            #region <별도처리>(2021.04.12) : 담당자기능 사용여부 따라서 SaveSpecialPrice(...)내부에서 조건문 분기됨.
                            int Newcscode = this.fbCustomer.GetCodeToInt(0);
                            // The special price is stored for product, customer, mode and deal
                            // date; success sets bNewSpecialPriceYN, which
                            // CellValueChanged_Box_Price reads next.
                            if (SpecialpriceTable.SaveSpecialPrice(GVar.Db, price, Newpcode, Newcscode, m_bizMode, settlemonth))
                            {
                                bNewSpecialPriceYN = true;
                            }
                            #endregion
                            // Price type 2 is used unless the setting, which defaults to True,
                            // says otherwise; declining the prompt sets type 0.
                            if (GVar.ConfigDB.GetValue("전표단가수정시단가타입특별단가로지정", "True") == "True")
                            {
                                DbObject.ProductTable.inputPriceType(dtRowDet, 2);
                            }
                            else
                            {
                                DbObject.ProductTable.inputPriceType(dtRowDet, 0);
                            }

                        }
                        else
                        {
                            DbObject.ProductTable.inputPriceType(dtRowDet, 0);
                        }
                    }
                }
                else //기본/기존 특별단가관리 기능
                {
                    // Same prompt and save as above, without the zero-price guard.
                    if (MsgBox.ShowYesNo(J3Main.Properties.Resources.Str04371, J3Main.Properties.Resources.Str02113, true) == MessageBoxResult.Yes)
                    {
                        DateTime settlemonth = (DateTime)m_dtRowMst["dealdate"];
                        int Newpcode = (int)dtRowDet["pcode"];
                        #region <별도처리>(2021.04.12) : 담당자기능 사용여부 따라서 SaveSpecialPrice(...)내부에서 조건문 분기됨.
                        int Newcscode = this.fbCustomer.GetCodeToInt(0);
                        if (SpecialpriceTable.SaveSpecialPrice(GVar.Db, price, Newpcode, Newcscode, m_bizMode, settlemonth))
                        {
                            bNewSpecialPriceYN = true;
                        }
                        #endregion
                        if (GVar.ConfigDB.GetValue("전표단가수정시단가타입특별단가로지정", "True") == "True")
                        {
                            DbObject.ProductTable.inputPriceType(dtRowDet, 2);
                        }
                        else
                        {
                            DbObject.ProductTable.inputPriceType(dtRowDet, 0);
                        }

                    }
                    else
                    {
                        DbObject.ProductTable.inputPriceType(dtRowDet, 0);
                    }
                }
            }
            else
            {
                DbObject.ProductTable.inputPriceType(dtRowDet, 0);
            }

            //해당 디테일의 변경된 가격정보 반영
            string UpdateQuery = string.Format("UPDATE sale_d SET pricetype = '{0}' WHERE midx = {1} AND seq = {2}",
                dtRowDet["pricetype"].ToString(), dtRowDet["midx"].ToString(), dtRowDet["seq"].ToString());
            // The row's pricetype is written back to sale_d by midx and seq without error
            // messages, in every mode.
            GVar.Db.ExecuteNonQuerySilent(UpdateQuery);
        }

        #endregion

        #region 발행
        /// <summary>
        /// Marks a slip as published; the focused row's midx wins when it has one and a positive
        /// seq, otherwise the argument is used, and -1 does nothing.
        /// </summary>
        public void ReceiptPublish(int _midx = -1)
        {
            int midx = _midx;
            string updateQuery = string.Empty;

            DataRowView row = (DataRowView)dataGrid1.GetFocusedRow();
            if (row != null && row.Row["midx"] != DBNull.Value && (int)row.Row["seq"] > 0)
            {
                midx = (int)row.Row["midx"];
            }
            if (midx != -1)
            {
                this.Cursor = System.Windows.Input.Cursors.Wait;
                updateQuery = string.Format(
                    "UPDATE {0} SET receipt_yn = 1, receipt_date = NOW(), receipt_publisher = {2} WHERE midx = {1}",
                    MST_TABLE_NAME, midx, GVar.LoginUser.UserCode);
                // Zero affected rows counts as failure; the cursor is restored on both the failure
                // and normal paths.
                if (GVar.Db.ExecuteNonQuery(updateQuery) <= 0)
                {
                    MsgBox.ShowError(J3Main.Properties.Resources.Str05338);
                    this.Cursor = System.Windows.Input.Cursors.Arrow;
                    return;
                }
            }

            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }
        #endregion
        #endregion

        /// <summary>
        /// The checkbox state is kept in the form settings only under AddonMarsaYn.
        /// </summary>
        private void ChkCursorP_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                m_cfgForm.SetValue("ChkCursorP", ChkCursorP.IsChecked.ToString());
            }
        }
        /// <summary>
        /// Saves the memo of the selected customer; it needs AddonCp2201Yn and a customer code
        /// above 0.
        /// </summary>
        private void btnSave_Cp2201_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.ConfigDB.AddonCp2201Yn)
            {
                return;
            }

            string _query = string.Empty;

            if (fbCustomer.GetCodeToInt(0) <= 0)
            {
                MsgBox.ShowExclamation(J3Main.Properties.Resources.Str05104, GMod.GetApplicationProductName());
                return;
            }

            // The old memo is read before the update so the log can record the before and after
            // values.
            string OldMemo = GVar.Db.ExecuteScalar("SELECT memo FROM customers WHERE code = " + fbCustomer.GetCodeToInt(0).ToString(), false);

            _query = "UPDATE customers";
            // Backslashes and single quotes are doubled so the trimmed text stays inside the
            // quoted string literal.
            _query += " SET `memo` = '" + txtMemo_Cp2201.Text.Trim().Replace("\\", "\\\\").Replace("'", "''") + "'";
            _query += " WHERE code = " + fbCustomer.GetCodeToInt(0).ToString();

            if (GVar.Db.ExecuteNonQuery(_query) > 0)
            {
                FloatMsg.Show(J3Main.Properties.Resources.MSG_SAVE_SUCC, this);

                #region 24.01.30:로그기록
                DbObject.CustomersTable.WriteUpdatedLogRow("메모", OldMemo, txtMemo_Cp2201.Text.Trim(), fbCustomer.Code, "전표등록_지얼주문개발_메모");
                #endregion
            }
            else
            {
                FloatMsg.Show(J3Main.Properties.Resources.MSG_SAVE_FAIL, this);
            }
        }

        #region Validation
        /// <summary>
        /// Opens the employee finder seeded with the typed text, limited to the selected office
        /// under AddonMarsaYn; a pick stores the code in charge_code_cp and the name in the editor,
        /// while a cancel closes the editor and keeps focus on the cell if Enter was pressed.
        /// </summary>
        private void GridColumn_ChargeNameCp_Validate(object sender, GridCellValidationEventArgs e)
        {
            EmployeesFindWindow.Params fParams = new EmployeesFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                fParams.Ocode = (int)cmbOffice.SelectedValue;
            }
            var parent = System.Windows.Window.GetWindow(this);
            System.Data.DataRow dRow = DbObject.TableBase.ShowFindWindow(new DbObject.EmployeesTable.DataFind(), fParams, parent);
            if (dRow != null)
            {
                DataRowView row = (DataRowView)e.Row;
                row.Row["charge_code_cp"] = dRow["code"];
                dataGrid1.View.ActiveEditor.EditValue = dRow["name"];
            }
            else
            {
                dataGrid1.View.HideEditor();
                if (dataGrid1.IsEnterKeyPressed == true) dataGrid1.StayCurrentCell(e);
            }
        }

        #endregion

        /// <summary>
        /// Sum and inspection totals update on every selection change; the floor grid is rebuilt
        /// only under AddonMarsaYn, with a wait cursor around it.
        /// </summary>
        private void dataGrid1_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
            SelectSumView();
            SetInspectSum();

            if (!GVar.ConfigDB.AddonMarsaYn)
                return;

            this.Cursor = System.Windows.Input.Cursors.Wait;
            SetFloorGrid();
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }
    }
    #endregion
}

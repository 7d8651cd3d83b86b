/*
 * Handles edits to one detail row of a sale or purchase slip grid. UpdateDetail runs after a cell
 * edit. It checks permission, the lock and settlement closing, then recomputes the cells that
 * depend on the edited column. Next it checks credit, returns and input validity, writes the row
 * to the database and refreshes totals, stock, serial, shipment and animal-trace data.
 * SaveSpecialPrice decides, mostly after a Yes/No prompt, whether an edited price is stored as a
 * customer special price, and records the row's pricetype. GetCurRowBasicPrice and
 * RowRejectChanges are small helpers. These methods share form state such as m_bizMode,
 * m_dtRowCust, m_dbDet, m_dtTableMst and the dataGrid1/tableView1 grid.
 */
using J3Main.DbObject;
using MjLib;
using System;
using System.Data;
using System.Windows;

namespace J3Main
{
    public partial class SaleSaveUC2 : MdiChildCommon
    {
        #region 조건에 따른 특별단가 설정 값 주기 (SaveSpecialPrice) 2015-04-16
        /// <summary>
        /// (2015-04-16) 특별단가를 저장하거나 수정합니다.
        /// 단가종류(pricetype)가 특별단가(2)인 상태인 낱개단가,BOX단가,가격%단가는 [갱신날짜]를 수정해주는 조건 추가
        /// </summary>
        /// <param name="dtRowDet">수정전표</param>
        /// <param name="price">수정한 단가</param>
        private void SaveSpecialPrice(DataRow dtRowDet, Double price)
        {
            // When the special-price option is off, the method returns at once. When the
            // restriction setting is "1", it also returns for every user whose lowered user ID is
            // not "admin". These early returns leave bNewSpecialPriceYN and pricetype untouched
            // and skip the sale_d update at the end.
            string GetCash = GVar.ConfigDB.GetValue("기능제한_특별단가지정", "0");
            if (GVar.ConfigDB.OptUseSpecialPrice == false || (GetCash == "1" && GVar.LoginUser.UserID.ToLower() != ("admin"))) return;

            // This PC-level setting is compared with the exact string "True". When it is set, a
            // row whose basic price is 0 (buyprice in BUY mode, saleprice otherwise) never becomes
            // a special price.
            if (GVar.ConfigPC.GetValue("기본매출가0특별단가생략", "False") == "True")
            {
                if (GetCurRowBasicPrice(dtRowDet) == 0) return;
            }

            // stop holds the database-wide "don't apply special price on slip price edit" flag. It
            // is also the default for the slip-level key, so when that key is unset both
            // conditions depend on the same flag. When both are true, the row is marked Manual and
            // the method returns before the final sale_d update runs.
            bool stop = Convert.ToBoolean(GVar.ConfigDB.GetValue("전표단가수정시특별단가적용안함", "False"));
            if (Convert.ToBoolean(GVar.ConfigDB.GetValue("전표단가수정시특별단가적용안함", "False")) == true && Convert.ToBoolean(GVar.ConfigDB.GetValue("전표단가수정시특별단가적용안함_전표", stop.ToString())))
            {
                // This Manual marking changes only the DataRow's pricetype. Nothing is written to
                // sale_d on this path.
                DbObject.ProductTable.inputPriceType(dtRowDet, (int)DbObject.ProductTable.PriceType.Manual, "", 0, BizMode.BOTH);
                return;
            }

            // The flag is cleared before any prompt. It becomes true only when
            // SpecialpriceTable.SaveSpecialPrice reports success further down.
            bNewSpecialPriceYN = false;

            // Every branch below assigns the office code, so the initial 1 is always replaced.
            // With the addon on it comes from the cmbOffice selection; otherwise it is m_iOcode
            // when m_bUniqueYn is set, else the logged-in user's office.
            int newOffice = 1;
            string toolString = "";
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                newOffice = (int)cmbOffice.SelectedValue;
            }
            else if (m_bUniqueYn)
            {
                newOffice = m_iOcode;
            }
            else
            {
                newOffice = GVar.LoginUser.OfficeCode;
            }
            bool isHidden = false;

            //특별단가 설정 찾기 버튼 숨김
            if (GVar.ConfigDB.AddonSpecialPriceSetHidden)
            {
                // Reads the office's special_Price_hidden column for the chosen office code. When
                // that flag is true, no prompt is shown and the row is simply marked Manual.
                toolString = string.Format("SELECT o.special_Price_hidden FROM offices AS o WHERE o.code = {0}", newOffice);
                isHidden = Convert.ToBoolean(GVar.Db.ExecuteScalar(toolString, false));
            }

            if (isHidden == false)
            {
                // With the addon on, a price of 0 skips the prompt entirely. The row then keeps
                // whatever pricetype it already had, and the final update still writes that value
                // back.
                if (GVar.ConfigDB.AddonMarsaYn == true)
                {
                    if (price != 0)
                    {
                        // Answering Yes stores a special price keyed by product, customer,
                        // business mode and the slip's deal date. Answering No marks the row
                        // Manual.
                        if (MsgBox.ShowYesNo(Properties.Resources.Str04371, Properties.Resources.Str02113, true) == MessageBoxResult.Yes)
                        {
                            // dealdate and pcode are cast directly, so both columns must hold
                            // values of those types on the row.
                            DateTime l_date = (DateTime)dtRowDet["dealdate"];
                            Int32 l_pcode = (Int32)dtRowDet["pcode"];
                            Int32 l_ccode = fbCustomer.GetCodeToInt(0);

                            // The pricetype is set whether or not the save succeeded. With the
                            // setting at its default "True" it becomes Special; any other value
                            // gives Manual.
                            if (SpecialpriceTable.SaveSpecialPrice(GVar.Db, price, l_pcode, l_ccode, this.m_bizMode, l_date, null)) bNewSpecialPriceYN = true;
                            //단가종류를 특별단가로 수정
                            if (GVar.ConfigDB.GetValue("전표단가수정시단가타입특별단가로지정", "True") == "True")
                            {
                                DbObject.ProductTable.inputPriceType(dtRowDet, (int)DbObject.ProductTable.PriceType.Special, "", 0, BizMode.BOTH);
                            }
                            else
                            {
                                DbObject.ProductTable.inputPriceType(dtRowDet, (int)DbObject.ProductTable.PriceType.Manual, "", 0, BizMode.BOTH);
                            }
                        }
                        else
                        {
                            DbObject.ProductTable.inputPriceType(dtRowDet, (int)DbObject.ProductTable.PriceType.Manual, "", 0, BizMode.BOTH);
                        }
                    }
                }
                else if (MsgBox.ShowYesNo(Properties.Resources.Str04371, Properties.Resources.Str02113, true) == MessageBoxResult.Yes)
                {
                    DateTime l_date = (DateTime)dtRowDet["dealdate"];
                    Int32 l_pcode = (Int32)dtRowDet["pcode"];
                    Int32 l_ccode = fbCustomer.GetCodeToInt(0);

                    if (SpecialpriceTable.SaveSpecialPrice(GVar.Db, price, l_pcode, l_ccode, this.m_bizMode, l_date, null)) bNewSpecialPriceYN = true;
                    //단가종류를 특별단가로 수정
                    if (GVar.ConfigDB.GetValue("전표단가수정시단가타입특별단가로지정", "True") == "True")
                    {
                        DbObject.ProductTable.inputPriceType(dtRowDet, (int)DbObject.ProductTable.PriceType.Special, "", 0, BizMode.BOTH);
                    }
                    else
                    {
                        DbObject.ProductTable.inputPriceType(dtRowDet, (int)DbObject.ProductTable.PriceType.Manual, "", 0, BizMode.BOTH);
                    }
                }
                else
                {
                    DbObject.ProductTable.inputPriceType(dtRowDet, (int)DbObject.ProductTable.PriceType.Manual, "", 0, BizMode.BOTH);
                }
            }

            else
            {
                // The office has the special-price lookup hidden, so the edited price is recorded
                // as a manual price.
                DbObject.ProductTable.inputPriceType(dtRowDet, (int)DbObject.ProductTable.PriceType.Manual, "", 0, BizMode.BOTH);
            }


            // Writes only the pricetype column of the sale_d row identified by midx and seq, using
            // the value now held in the DataRow. Every path that reaches this line runs it,
            // including the zero-price skip in the addon branch.
            string sql = string.Format("UPDATE sale_d SET pricetype = '{0}' WHERE midx = {1} AND seq = {2}", dtRowDet["pricetype"].ToString(), dtRowDet["midx"].ToString(), dtRowDet["seq"].ToString());
            GVar.Db.ExecuteNonQuerySilent(sql);
        }
        #endregion

        /// <summary>
        /// Picks the basic price column by mode: buyprice for BUY, saleprice for SALE or any other
        /// mode. The value is cast straight to Double, so the column must not be DBNull.
        /// </summary>
        private Double GetCurRowBasicPrice(DataRow dtRow)
        {
            if ((Int32)this.m_bizMode == (Int32)BizMode.BUY)
            {
                return (Double)dtRow["buyprice"];
            }
            return (Double)dtRow["saleprice"];
        }

        /// <summary>
        /// Undoes pending edits on a grid row. A row in the Added state is removed from the table
        /// by RejectChanges, so a new blank row is inserted at the same list position and focus is
        /// moved onto it. Any other row simply gets its original values back in place.
        /// </summary>
        private void RowRejectChanges(DataRow dtRow, Int32 _rowHandle)
        {
            if (dtRow.RowState == DataRowState.Added)
            {
                // The list index is read before RejectChanges because the row leaves the table
                // afterwards. Example: with 5 rows and the added row at index 4, the index equals
                // Count-1 and becomes -1. AddNewRow then gets -1 and focus moves to the next row;
                // otherwise focus moves to the previous row.
                Int32 listIndex = this.dataGrid1.GetListIndexByRowHandle(_rowHandle);
                if (listIndex == m_dtTableDet.Rows.Count - 1)
                {
                    listIndex = -1;
                }
                dtRow.RejectChanges();
                this.dataGrid1.UnselectAll();
                this.AddNewRow(listIndex);
                if (listIndex == -1)
                {
                    tableView1.MoveNextRow();
                }
                else
                {
                    tableView1.MovePrevRow();
                }
            }
            else
            {
                // For a modified or unchanged row, RejectChanges restores the stored original
                // values without removing the row.
                dtRow.RejectChanges();
            }
        }

        /// <summary>
        /// Called after a detail cell edit, with the edited column name and the row's list index.
        /// It returns false as soon as any check, handler or database write refuses the edit, and
        /// true when every step passes. It reads the Original version of several columns, so the
        /// row must carry one.
        /// </summary>
        private Boolean UpdateDetail(DataRow _dtRow, String _fieldName, Int32 _listindex)
        {
            //수정권한 확인
            if (!GVar.Auth.CheckAuth("SaleSaveUC", m_bizMode.ToString(), DbObject.AuthorityType.EDIT, false, true, true))
            {
                return false;
            }
            // CustRefreshLock must succeed after the edit-permission check. Up to this point the
            // method has changed nothing on the row.
            if (!this.CustRefreshLock())
            {
                return false;
            }

            // Looks up the master row by midx; it stays null when midx is DBNull. Log skipping
            // follows IsNewMaster for an existing midx and is always on when there is no midx.
            DataRow l_dtRowMst = null;
            if (_dtRow["midx"] != System.DBNull.Value)
            {
                l_dtRowMst = m_dtTableMst.Rows.Find(_dtRow["midx"]);
                m_dbDet.IsSkipLog = this.IsNewMaster((Int32)_dtRow["midx"]);
            }
            else
            {
                this.m_dbDet.IsSkipLog = true;
            }

            //sale_mst 저장권한 마감날 제한적용
            if (GVar.Db.DbUser.Equals("dbuser01") || GVar.Db.DbUser.Equals("dbuser02"))
            {
                // For two specific database users in sale mode, an existing master whose deal date
                // falls in a closed settlement period blocks the edit. New masters and rows
                // without a master skip this check.
                if (m_bizMode == BizMode.SALE)
                {
                    if (l_dtRowMst != null)
                    {
                        if (!IsNewMaster(l_dtRowMst))
                        {
                            DateTime dealdate = (DateTime)(l_dtRowMst["dealdate"]);
                            if (!CheckSettlementDayOverSaleInput(dealdate))//마감확인
                                return false; //마감되면 더이상 수행하지 않음.
                        }
                    }
                }
            }

            // When log skipping was chosen while IsMdiActiveYn is set, logging is turned back on
            // and the flag is consumed. Only this one call is affected.
            if ((m_dbDet.IsSkipLog) && (IsMdiActiveYn))
            {
                m_dbDet.IsSkipLog = false;
                IsMdiActiveYn = false;
            }

            // The grid row handle is captured before any recalculation; the weight cell write and
            // the detail-panel refresh below use it. The Original values are kept so differences
            // can be measured after the switch recomputes the row.
            Int32 rowHandle = dataGrid1.GetRowHandleByListIndex(_listindex);
            Int32 oriPcode = (Int32)_dtRow["pcode", DataRowVersion.Original];
            Double oriTotAmt = (Double)_dtRow["tot_amt", DataRowVersion.Original];
            Double oriSupAmt = (Double)_dtRow["sup_amt", DataRowVersion.Original];
            Double oriQty = (Double)_dtRow["qty", DataRowVersion.Original];

            // These are the pack sizes and split quantities as edited. The local qty is the row's
            // current qty, except that the box/bowl/pce case replaces it with the computed total.
            // It then drives diffQty and the return checks below.
            Int32 packQty = (Int32)_dtRow["packqty"];
            Int32 bowlPackQty = (Int32)_dtRow["bowlpackqty"];
            Double boxQty = (Double)_dtRow["box_qty"];
            Double bowlQty = (Double)_dtRow["bowl_qty"];
            Double pceQty = (Double)_dtRow["pce_qty"];
            Double qty = (Double)_dtRow["qty"];

            // Records the logged-in user as the last updater before any check can fail. The stamp
            // stays on the DataRow even if a later step returns false.
            _dtRow["data_updater"] = GVar.LoginUser.UserCode;

            //Box단가
            if ((GVar.ConfigDB.AddonBoxPrice) && (_fieldName == "price"))
            {
                // With box pricing on and the price edited, box_price is price × packqty, rounded
                // to OptAmtDecNum decimals away from zero. Example: price 12.5 and packqty 3 gives
                // 37.5, which becomes 38 at 0 decimals. A packqty of 0 or less makes box_price
                // equal to price.
                if ((int)_dtRow["packqty"] > 0)
                {
                    _dtRow["box_price"] = Math.Round(((double)_dtRow["price"]) * ((int)_dtRow["packqty"]), GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                }
                else
                {
                    _dtRow["box_price"] = (double)_dtRow["price"];
                }
            }

            if (GVar.ConfigDB.AddonRenlevik)
            {
                // Copies the customer's bcnccode onto the detail row whenever this addon is on,
                // whatever field was edited.
                _dtRow["bcnccode"] = m_dtRowCust["bcnccode"];
            }

            // Each case recomputes the cells that depend on the edited column. A case that returns
            // false stops before any database write. Columns not listed skip recalculation and go
            // straight to the checks and the save.
            switch (_fieldName)
            {
                case "slip_type":
                    {
                        // The old and new slip types are compared by category. The same category
                        // is accepted as is. A change from the free category to normal needs a
                        // product chosen in the find window, and that product is input again. A
                        // change from normal to free zeroes the price. Any other change shows a
                        // message and is refused; isInValid true here means the change is
                        // accepted.
                        SaleType oldSlipType = (SaleType)Convert.ToSByte(_dtRow["slip_type", DataRowVersion.Original]);
                        SaleType curSlipType = (SaleType)Convert.ToSByte(_dtRow["slip_type"]);
                        SaleTypesCategory oldCategory = GMod.GetSaleTypesCategory(oldSlipType);
                        SaleTypesCategory curCategory = GMod.GetSaleTypesCategory(curSlipType);

                        Boolean isInValid = false;

                        if (oldCategory == curCategory)
                        {
                            //구분이 같은경우는 그대로 진행
                            isInValid = true;
                        }
                        else
                        {
                            //전표구분이 다를경우만 체크
                            if (curCategory == SaleTypesCategory.NormalCategory)
                            {
                                //증정,견본 -> 정상
                                if (oldCategory == SaleTypesCategory.FreeCategory)
                                {
                                    // Only when the find window returns a result is the first row
                                    // of m_prodFindedTable input again at this list index.
                                    // Otherwise the edit is refused.
                                    if (GetProductFindWindowResult(_dtRow, (int)_dtRow["pcode"])) //가격관련검색(상,하) 이전 전표 
                                    {
                                        this.InputProduct(_listindex, m_prodFindedTable.Rows[0]);
                                        isInValid = true;
                                    }
                                    else return false;
                                }
                            }
                            else if (curCategory == SaleTypesCategory.FreeCategory)
                            {
                                //증정,견본 <-> 증정,견본 일경우 방지
                                if (oldCategory == SaleTypesCategory.FreeCategory)
                                {
                                    isInValid = false;
                                }
                                else
                                {
                                    //정상 -> 증정,견본
                                    if (oldCategory == SaleTypesCategory.NormalCategory)
                                    {
                                        // Setting the price to 0 and running the price
                                        // recalculation brings the amounts in line with the zero
                                        // price.
                                        _dtRow["price"] = 0;
                                        CellValueChanged_QtyOrPrice(_dtRow, "price");
                                        isInValid = true;
                                    }
                                }
                            }
                        }

                        if (isInValid == false)
                        {
                            MsgBox.ShowInformation(Properties.Resources.Str04373, "");
                            return false;
                        }

                        //전표구분 변경시 매입전표 저장 오류 방지 2015-04-06
                        _dtRow["origin_slip_type"] = _dtRow["slip_type"];
                    }
                    break;
                case "box_qty":
                case "bowl_qty":
                case "pce_qty":
                    {
                        //Qty 값변경
                        GMod.CalculateBoxToQty(packQty, bowlPackQty, boxQty, bowlQty, pceQty, out qty);

                        //수량체크
                        this.m_ListLimitQtyCheckResult.Clear();
                        // The box, bowl and piece counts have just been combined into the local
                        // qty; the row's qty column is not yet written. The limit check returns a
                        // list whose item 0 is a boolean string and item 1 is the message to show
                        // on failure.
                        this.m_ListLimitQtyCheckResult = GMod.IsCheckQtyInputLimit(qty);
                        if (!Boolean.Parse(this.m_ListLimitQtyCheckResult[0]))
                        {
                            MsgBox.ShowError(this.m_ListLimitQtyCheckResult[1], "");
                            return false;
                        }

                        // Work is done only when the computed total differs from the original.
                        // When it equals the original, neither qty nor the amounts are recomputed
                        // and the split stays as typed. With box input off, the split is
                        // normalized whenever pieces reach a pack size. Example: packQty 10 and
                        // pceQty 12 satisfy 12 ≥ 10.
                        if (qty != oriQty)
                        {
                            if (!GVar.ConfigDB.OptBoxInput) 
                            {
                                if (packQty > 0 && (Math.Abs(pceQty)>= packQty) || (bowlPackQty > 0) && (Math.Abs(pceQty) >= bowlPackQty))
                                {
                                    Double newBoxQty;
                                    Double newBowlQty;
                                    Double newPceQty;
                                    GMod.CalculateQtyToBox(qty, packQty, bowlPackQty, out newBoxQty, out newBowlQty, out newPceQty);

                                    //수량을 BOX로 변환
                                    if (newBoxQty != boxQty)
                                    {
                                        _dtRow["box_qty"] = newBoxQty;
                                    }
                                    if (newBowlQty != bowlQty)
                                    {
                                        _dtRow["bowl_qty"] = newBowlQty;
                                    }
                                    if (newPceQty != pceQty)
                                    {
                                        _dtRow["pce_qty"] = newPceQty;
                                    }
                                }
                            }

                            // The total is written only after any split normalization, then the
                            // amounts are recomputed through the qty path.
                            _dtRow["qty"] = qty;
                            CellValueChanged_QtyOrPrice(_dtRow, "qty");
                        }
                    }
                    break;
                case "qty":
                    {
                        //수량을 BOX로 변환
                        Double newBoxQty;
                        Double newBowlQty;
                        Double newPceQty;
                        // A qty edit is split into box, bowl and piece counts first, but the split
                        // is written only after the limit check passes. Only the parts that differ
                        // are written.
                        GMod.CalculateQtyToBox(qty, packQty, bowlPackQty, out newBoxQty, out newBowlQty, out newPceQty);

                        //수량체크
                        this.m_ListLimitQtyCheckResult.Clear();
                        this.m_ListLimitQtyCheckResult = GMod.IsCheckQtyInputLimit(qty);
                        if (!Boolean.Parse(m_ListLimitQtyCheckResult[0]))
                        {
                            MsgBox.ShowError(m_ListLimitQtyCheckResult[1], "");
                            return false;
                        }

                        if (newBoxQty != boxQty)
                        {
                            _dtRow["box_qty"] = newBoxQty;
                        }
                        if (newBowlQty != bowlQty)
                        {
                            _dtRow["bowl_qty"] = newBowlQty;
                        }
                        if (newPceQty != pceQty)
                        {
                            _dtRow["pce_qty"] = newPceQty;
                        }

                        //편집의 값 변동에 따른 나머지 셀의 값 변경
                        CellValueChanged_QtyOrPrice(_dtRow, _fieldName);
                    }
                    break;
                case "price":
                case "c.vattype":
                    {
                        {
                            // For a price or vattype edit, the tax type is synchronized first.
                            // When cmbVattype is at index 3, a NORMAL_TAX row becomes ZERO_TAX.
                            // Otherwise a ZERO_TAX row goes back to its tax_yn value, unless that
                            // value is also ZERO_TAX. Amounts are recalculated afterwards.
                            TaxType curTaxType = (TaxType)Convert.ToSByte(_dtRow["tax_type"]);
                            TaxType oriTaxType = (TaxType)Convert.ToSByte(_dtRow["tax_yn"]);

                            //-----Tax타입 동기화----
                            if (cmbVattype.SelectedIndex == 3)//영세매출건
                            {
                                if (curTaxType == TaxType.NORMAL_TAX)
                                {
                                    _dtRow["tax_type"] = TaxType.ZERO_TAX;//영세품목
                                }
                            }
                            else
                            {
                                if (curTaxType == TaxType.ZERO_TAX && oriTaxType != TaxType.ZERO_TAX)
                                {
                                    _dtRow["tax_type"] = (TaxType)(oriTaxType);//기본값으로 리셋(종류별처리)
                                }
                            }
                            //--------------------------

                            CellValueChanged_QtyOrPrice(_dtRow, _fieldName);//단가 => 금액계산
                        }
                    }
                    break;
                case "tax_type":
                    {
                        // Amounts are recalculated only when the original type was FREE_TAX or the
                        // new type is NORMAL_TAX. Example: NORMAL_TAX changed to ZERO_TAX keeps
                        // the new type but leaves the amounts as they were.
                        TaxType oriTaxType = (TaxType)Convert.ToSByte(_dtRow["tax_type", DataRowVersion.Original]);
                        TaxType curTaxType = (TaxType)Convert.ToSByte(_dtRow["tax_type"]);

                        Boolean isInValid = false;
                        if (oriTaxType == TaxType.FREE_TAX)
                        {
                            isInValid = true;
                        }
                        else if (curTaxType == TaxType.NORMAL_TAX)
                        {
                            isInValid = true;
                        }

                        if (isInValid)
                        {
                            CellValueChanged_QtyOrPrice(_dtRow, _fieldName);//가격다시계산
                        }
                    }
                    break;
                case "sup_amt":
                    {
                        // The amount-side handlers for sup_amt, vat, tot_amt, box_price and
                        // percentprice can refuse the value and stop the update. The dc and pnorm
                        // handlers always continue. A box_price edit with box pricing off runs no
                        // handler.
                        if (!CellValueChanged_Amount(_dtRow))
                        {
                            return false;
                        }
                    }
                    break;
                case "vat":
                    {
                        if (!CellValueChanged_Vat(_dtRow))
                        {
                            return false;
                        }
                    }
                    break;
                case "dc":
                    {
                        CellValueChanged_DC(_dtRow);
                    }
                    break;
                case "tot_amt":
                    {
                        if (!CellValueChanged_Total(_dtRow))
                        {
                            return false;
                        }
                    }
                    break;
                case "pnorm":
                    {
                        CellValueChanged_Norm(_dtRow, _listindex);
                    }
                    break;
                case "box_price":
                    {
                        if ((GVar.ConfigDB.AddonBoxPrice) && (!CellValueChanged_Box_Price(_dtRow)))
                        {
                            return false;
                        }
                    }
                    break;
                case "percentprice":
                    {
                        if (!CellValueChanged_PercentPrice(_dtRow))
                        {
                            return false;
                        }
                    }
                    break;
            }

            // Differences are taken after recalculation. Example: an original tot_amt of 10000 and
            // a new one of 12500 gives diffTotAmt 2500. Only this change, not the whole line, is
            // tested against the customer's current balance.
            Double diffTotAmt = (Double)_dtRow["tot_amt"] - oriTotAmt;
            Double diffSupAmt = (Double)_dtRow["sup_amt"] - oriSupAmt;
            Double diffQty = qty - oriQty;

            Double prevBlance = (double)m_dtRowCust["cur_baln"];
            Boolean isOneFood = GVar.ConfigDB.AddonOneFood;

            //채권/채무 제한체크
            if (_fieldName != "pname")
            {
                // In sale mode, every field except pname goes through the credit-limit check with
                // the current balance and the change in total. A lowered amount passes a negative
                // difference.
                if ((m_bizMode == BizMode.SALE) && (DbObject.CustomersTable.IsOverCreditLimit(m_dtRowCust, prevBlance, diffTotAmt, false)))
                {
                    return false;
                }
            }

            //프로그램의 마트일 경우에만 수행한다
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                // With the addon in sale mode, a quantity that changed and is now negative goes
                // through the customer's product-return check, unless slip_type is 10. Example: a
                // change from -2 to -3 also triggers it.
                if (m_bizMode == BizMode.SALE)
                {
                    if (qty != oriQty && qty < 0 && int.Parse(_dtRow["slip_type"].ToString()) != 10)
                    {
                        if (!DbObject.CustomersTable.ProdReturnCheck(m_dtRowCust["code"].ToString(), _dtRow["pcode"].ToString(), _dtRow["pname"].ToString(), qty, int.Parse(_dtRow["midx"].ToString()), int.Parse(_dtRow["seq"].ToString()), true))
                        {
                            return false;
                        }
                    }
                }
            }
            //반품 시 보관창고 변경 - 2015.09.18
            if (m_bizMode == BizMode.SALE && qty != oriQty && qty < 0 && GVar.ConfigDB.OptReturnStoreHouseUse && GVar.ConfigDB.OptReturnStoreHouseCode != (int)_dtRow["scode"])
            {
                // In sale mode, when the return-storehouse option is on and the row's storehouse
                // differs, the row moves to the return storehouse for any changed negative
                // quantity. It moves silently when the no-message option is set, otherwise only
                // after Yes. With WMS on, the rack and location codes reset to 0 with the
                // unassigned label.
                if (GVar.ConfigDB.OptReturnStoreHouseUseNoMsg || (MsgBox.ShowYesNo(Properties.Resources.Str06783, Properties.Resources.Str06784, true) == MessageBoxResult.Yes))
                {
                    _dtRow["scode"] = GVar.ConfigDB.OptReturnStoreHouseCode;
                    _dtRow["sname"] = DbObject.StoreHousesTable.GetName(GVar.ConfigDB.OptReturnStoreHouseCode.ToString(), GVar.Db);
                    if (GVar.ConfigDB.AddonWms)
                    {
                        _dtRow["rcode"] = 0;
                        _dtRow["rname"] = "(미지정)";
                        _dtRow["rccode"] = 0;
                        _dtRow["rcname"] = "(미지정)";
                    }
                }
            }


            //detail 유효성체크
            if (!this.m_dbDet.IsValidInput(SaveMode.EDIT, _dtRow))
            {
                // The detail table's validation in EDIT mode runs before any database write. Its
                // own message is shown when it has one, otherwise a generic failure message.
                if (m_dbDet.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(m_dbDet.LastInvalidErrMessage);
                }
                else
                {
                    MessageBox.Show(Properties.Resources.Str03985);//저장하지 못했습니다.
                }
                return false;
            }

            //Detail DB CRUD
            if (GVar.Db.DbUser.Equals("dbuser03") || GVar.Db.DbUser.Equals("dbuser04") || GVar.Db.DbUser.Equals("dbuser05") || GVar.Db.DbUser.Equals("dbuser06")) 
            {
                //2015.11.20 - 상품명 변경시 명칭 2625에 일괄적용되도록 요청 (2625 일괄, 같은 사원코드만 적용)
                if (_fieldName == "const_name")
                {
                    // For this group of database users, a const_name edit goes through
                    // UpdateMasterGCodeAll. Any other field goes through UpdateRow and then
                    // UpdatePercentPrice, and both must succeed.
                    if (!UpdateMasterGCodeAll(_dtRow)) { return false; }
                }
                else
                {
                    if (!m_dbDet.UpdateRow(_dtRow, l_dtRowMst, true, DataInputPath.BASIC)) { return false; }

                    if (!UpdatePercentPrice(_dtRow, l_dtRowMst)) { return false; }
                }
            }
            else if (m_bizMode == BizMode.SALE && _fieldName == "const_name")//2015.09.07 - 매출명칭 전표 하위명칭까지 수정요청&org단가표같을때
            {
                // For other users in sale mode, a const_name edit is routed by user: one user
                // calls UpdateMasterGCodeRow with true, three others call it with false, and all
                // others use UpdateMasterGCodeAll. In buy mode, const_name edits fall to the
                // general branch.
                if (GVar.Db.DbUser == "dbuser07")
                {
                    if (!UpdateMasterGCodeRow(_dtRow, l_dtRowMst, true)) { return false; }// default update 
                }
                else if (GVar.Db.DbUser.Equals("dbuser08") || GVar.Db.DbUser.Equals("dbuser09") || GVar.Db.DbUser.Equals("dbuser10"))
                {
                    if (!UpdateMasterGCodeRow(_dtRow, l_dtRowMst, false)) { return false; }// default update 
                }
                else
                {
                    if (!UpdateMasterGCodeAll(_dtRow)) { return false; }
                }
            }
            else
            {
                // This is the general save path. UpdateRow receives the master row, which may be
                // null when midx was absent, followed by the percent-price update.
                if (!m_dbDet.UpdateRow(_dtRow, l_dtRowMst, true, DataInputPath.BASIC)) { return false; }

                if (!UpdatePercentPrice(_dtRow, l_dtRowMst)) { return false; }
            }

            //총합계 갱신
            if ((diffTotAmt != 0) || (diffSupAmt != 0) || (diffQty != 0))
            {
                // The sum grid is refreshed only when tot_amt, sup_amt or qty actually changed. It
                // is keyed by the row's midx cast to int.
                AddSumGridSale((int)_dtRow["midx"]);
            }

            // A change of product or quantity refreshes the row's stock and the unit stock
            // display. Otherwise expiry data is refreshed (always in sale mode, and in buy mode
            // when IsBuyExpOutRow is true), and lot codes are refreshed in sale mode.
            Int32 pCode = (Int32)_dtRow["pcode"];
            Double newQty = (Double)_dtRow["qty"];
            if ((oriPcode != pCode) || (oriQty != newQty))
            {
                RefreshRowStock(_dtRow);
                DisplayStock(); //제품단위재고 표시
            }
            else
            {
                //유효기간
                if (GVar.ConfigDB.AddonExpriation)
                {
                    if (m_bizMode == BizMode.SALE)
                    {
                        RefreshSheetExpSaleRow(_dtRow);
                    }
                    else if (IsBuyExpOutRow(_dtRow))
                    {
                        RefreshSheetExpSaleRow(_dtRow);
                    }
                }

                if ((GVar.ConfigDB.AddonLotManage) && (m_bizMode == BizMode.SALE))
                {
                    RefreshSheetLotCodeSaleRow(_dtRow);
                }
            }

            //Serial번호 직매전표 마스터의 품목변경
            if (oriPcode != pCode)
            {
                // A changed product clears serialno. For the same product with serial tracking, a
                // pending m_isChangeSerial is consumed and skips serial sync for this edit.
                // Otherwise a quantity change calls UpdateSerial in sale mode and
                // InsertFirstSerial in buy mode.
                if (GVar.ConfigDB.AddonSerialManager)
                {
                    _dtRow["serialno"] = "";
                }
            }
            else
            {
                if (GVar.ConfigDB.AddonSerialManager && SerialAndDate.Utill.CheckUseSerial(pCode))
                {
                    if (m_isChangeSerial)
                    {
                        m_isChangeSerial = false;
                    }
                    else
                    {
                        if (oriQty != newQty) //수량변경
                        {
                            if (m_bizMode == BizMode.SALE)
                            {
                                UpdateSerial(_dtRow, _fieldName, 0, oriQty, newQty);
                            }
                            else //매입
                            {
                                InsertFirstSerial(_dtRow, "update");
                            }
                        }
                    }
                }
            }

            //출고관리 기능( 전표 수정시 기존 출고DB의 값도 변경 )
            if (GVar.ConfigDB.AddonStockraising == true)
            {
                // With the shipment addon, only quantity edits in buy mode do anything here. The
                // shipment record found for this midx, seq and customer has its first row's keys,
                // storehouse, product and stock number written back with the new quantity.
                if (_fieldName == "qty" || _fieldName == "box_qty" || _fieldName == "bowl_qty" || _fieldName == "pce_qty")
                {
                    DataTable dt = new DataTable();
                    if (m_bizMode == BizMode.BUY)//매입일때만 기존 데이터에서 찾고 갱신한다
                    {
                        dt = Stockrasing.StockRasingUtill.ChecKStockNo(GMod.ConvertToInt(_dtRow["midx"]), GMod.ConvertToInt(_dtRow["seq"]), Stockrasing.StockType.Buy, this.fbCustomer.Code);
                        DateTime dealDate = (DateTime)_dtRow["dealdate"];
                        if (dt != null)
                        {
                            int upMidx = GMod.ConvertToInt(dt.Rows[0]["midx"]);
                            int upSeq = GMod.ConvertToInt(dt.Rows[0]["seq"]);
                            int sliptypr = 0;

                            if (m_bizMode == BizMode.BUY)
                            {
                                sliptypr = (int)J3Main.Stockrasing.StockType.Buy;
                            }
                            else
                            {
                                sliptypr = (int)J3Main.Stockrasing.StockType.Sale;
                            }

                            J3Main.Stockrasing.StockRasingUtill.Update(upMidx, upSeq,
                                GMod.ConvertToInt(_dtRow["midx"]), GMod.ConvertToInt(_dtRow["seq"]),
                                fbCustomer.Code, GMod.ConvertToInt(dt.Rows[0]["scode"]), GMod.ConvertToInt(dt.Rows[0]["pcode"]),
                                dt.Rows[0]["stockno"].ToString(), newQty, sliptypr);//수량과 전표구분

                        }
                    }
                }
            }

            //동물이력 품종 연동.
            if (GVar.ConfigDB.AddonAnimalTrace)
            {
                //전송하면 변경할 수 없다.
                if (Animal_Trace_SendYN(_dtRow["midx"].ToString(), _dtRow["seq"].ToString())) //전송 된 자료는 수정할수없음
                {
                    // With the animal-trace addon, a row whose trace data was already reported
                    // returns false from here.
                    MessageBox.Show("이미 신고한 이력은 수정이 불가합니다. \n");
                    return false;
                }

                J3Main.DbObject.AnimalTraceBuyTable mtable = new AnimalTraceBuyTable(GVar.Db);
                // A row without a trace number returns true here. That skips the detail-panel
                // refresh and the minus-stock step further down.
                if (string.IsNullOrEmpty(_dtRow["animal_no"].ToString()) == true)
                {//이력번호가 없는것은.. 연동이 필요가 없다. 이력번호 있는것만...
                    return true;
                }

                // Trace field edits are forwarded as strings. part_type, return_yn, place_nm,
                // intype_nm and the corp_* fields go to the "M" level; the rest go to the "D"
                // level. Only BUY and SALE modes forward anything.
                if (_fieldName == "weight" || _fieldName == "grade_cd" || _fieldName == "part_type" || _fieldName == "return_yn" ||
                    _fieldName == "place_nm" || _fieldName == "intype_nm" || _fieldName == "part_type" || _fieldName == "lot_type" || _fieldName == "but_chery_no" ||
                      _fieldName == "part_cd" || _fieldName == "corp_no" || _fieldName == "corp_nm" || _fieldName == "corp_owner_nm" || _fieldName == "corp_tel" ||
                      _fieldName == "corp_Addr" || _fieldName == "totWeight" || _fieldName == "weight")
                {
                    if (_dtRow["animal_no"].ToString() == "")
                    {
                        MessageBox.Show("이력번호를 먼저 입력해야 합니다.");
                        return false;
                    }
                    //////////////////////////////     M       D
                    if (_fieldName == "part_type" || _fieldName == "return_yn" || _fieldName == "place_nm" || _fieldName == "intype_nm" ||
                         _fieldName == "corp_no" || _fieldName == "corp_nm" || _fieldName == "corp_owner_nm" || _fieldName == "corp_tel" ||
                          _fieldName == "corp_Addr")
                    {
                        if (m_bizMode == BizMode.BUY)
                        {
                            mtable.UpdateValueRow(_fieldName, _dtRow["midx"].ToString(), _dtRow["seq"].ToString(), _dtRow[_fieldName].ToString(), BizMode.BUY, "M");
                        }
                        else if (m_bizMode == BizMode.SALE)
                        {
                            mtable.UpdateValueRow(_fieldName, _dtRow["midx"].ToString(), _dtRow["seq"].ToString(), _dtRow[_fieldName].ToString(), BizMode.SALE, "M");
                        }

                    }
                    else
                    {
                        if (m_bizMode == BizMode.BUY)
                        {
                            mtable.UpdateValueRow(_fieldName, _dtRow["midx"].ToString(), _dtRow["seq"].ToString(), _dtRow[_fieldName].ToString(), BizMode.BUY, "D");
                        }
                        else if (m_bizMode == BizMode.SALE)
                        {
                            mtable.UpdateValueRow(_fieldName, _dtRow["midx"].ToString(), _dtRow["seq"].ToString(), _dtRow[_fieldName].ToString(), BizMode.SALE, "D");
                        }
                    }
                }
                // For quantity edits, the row's prod_wt is the unit weight, with blank or zero
                // treated as 1.
                if (_fieldName == "qty" || _fieldName == "box_qty" || _fieldName == "bowl_qty" || _fieldName == "pce_qty")
                {
                    DataTable dt = new DataTable();
                    J3Main.DbObject.AnimalTraceBuyTable animaltable = new AnimalTraceBuyTable(GVar.Db);

                    double TotWT = 0;
                    double Weight = 0;
                    string RetrunYN = string.Empty;
                    int newMidx = 0;

                    if ((string.IsNullOrEmpty(_dtRow["prod_wt"].ToString()) == true) || Double.Parse(_dtRow["prod_wt"].ToString()) == 0)
                    {
                        Weight = 1;
                    }
                    else
                    {
                        Weight = Double.Parse(_dtRow["prod_wt"].ToString());
                    }

                    // Total weight is the unit weight times the line's total quantity. A blank or
                    // zero prod_wt counts as 1, so 3 at prod_wt 2.5 gives 7.5, and 3 at prod_wt 0
                    // gives 3.
                    TotWT = Weight * newQty;

                    // A change of sign means the line switched between sale and return. Example: 0
                    // to 3 counts, because Math.Sign gives 0 and 1. In that case return_yn is
                    // toggled, the old trace record is deleted if the delete check allows it, and
                    // a new one is inserted. midx is briefly set to DBNull for the insert, then
                    // restored.
                    if (Math.Sign(oriQty) != Math.Sign(newQty))
                    {
                        if (_dtRow["return_yn"].ToString() == "Y")
                        {
                            RetrunYN = "N";
                        }
                        else
                        {
                            RetrunYN = "Y";
                        }

                        if (animaltable.IsValidDeleteCheck(_dtRow["midx"].ToString(), _dtRow["seq"].ToString(), m_bizMode, _dtRow["return_yn"].ToString()))
                        {
                            if (animaltable.AnimalTrace_Delete(m_bizMode, _dtRow["midx"].ToString(), _dtRow["seq"].ToString(), _dtRow["return_yn"].ToString()))//기존삭제
                            {
                                newMidx = int.Parse(_dtRow["midx"].ToString());
                                _dtRow["return_yn"] = RetrunYN;
                                _dtRow["midx"] = DBNull.Value;
                                animaltable.InsertRow(_dtRow, m_bizMode, false, false); //새로운m신규
                                _dtRow["midx"] = newMidx;
                            }
                        }
                    }
                    else
                    {
                        // With no sign change, only animal_type up to 2, 5 or 6 is updated. Both
                        // the "M" totweight and the "D" weight get TotWT, and the grid's weight
                        // cell is set while isCellValueChangedNotEvent is true only for that
                        // single write.
                        if ((int.Parse(_dtRow["animal_type"].ToString()) <= 2) || (int.Parse(_dtRow["animal_type"].ToString()) == 5) || (int.Parse(_dtRow["animal_type"].ToString()) == 6)) //업데이트 가능
                        {
                            if (m_bizMode == BizMode.BUY)
                            {
                                mtable.UpdateValueRow("totweight", _dtRow["midx"].ToString(), _dtRow["seq"].ToString(), TotWT.ToString(), BizMode.BUY, "M");
                                mtable.UpdateValueRow("weight", _dtRow["midx"].ToString(), _dtRow["seq"].ToString(), TotWT.ToString(), BizMode.BUY, "D");
                            }
                            else if (m_bizMode == BizMode.SALE)
                            {
                                mtable.UpdateValueRow("totweight", _dtRow["midx"].ToString(), _dtRow["seq"].ToString(), TotWT.ToString(), BizMode.SALE, "M");
                                mtable.UpdateValueRow("weight", _dtRow["midx"].ToString(), _dtRow["seq"].ToString(), TotWT.ToString(), BizMode.SALE, "D");
                            }

                            //weight를 
                            dataGrid1.isCellValueChangedNotEvent = true;
                            dataGrid1.SetCellValue(rowHandle, col_weight, TotWT.ToString());
                            dataGrid1.isCellValueChangedNotEvent = false;
                        }
                    }
                }
            }

            // The detail panel is rebuilt only when the product changed and the edited row is the
            // focused one.
            if (pCode != oriPcode && rowHandle == tableView1.FocusedRowHandle)
            {
                RefreshDetailPanel(rowHandle);
            }

            // With the addon on, in sale mode, and the form setting "마이너스재고특수기능" equal to "True",
            // edits to quantity fields or pname run Marsh_StockSpecialF on the row.
            if (GVar.ConfigDB.AddonMarsaYn && m_bizMode == BizMode.SALE && m_cfgForm.GetValue("마이너스재고특수기능", "False") == "True")
            {
                if (_fieldName == "box_qty" || _fieldName == "bowl_qty" || _fieldName == "pce_qty" || _fieldName == "qty" || _fieldName == "pname")
                {
                    Marsh_StockSpecialF(_dtRow);
                }
            }

            // Reached only when every check, write and follow-up step above has passed.
            return true;

        }//UpdateDetail
    }
}

using System.Linq;

namespace J3Main {
    /// <summary>
    /// SaleSaveUC2.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SaleSaveUC2 : MdiChildCommon {
        /// <summary>
        /// Runs whenever the current column of the sale grid moves, and drives navigation with the
        /// Enter key. It skips columns that are not tab stops by calling MoveNextCell, which raises
        /// this handler again, once for each skipped column. It opens the expiry or lot dialog for
        /// products that use them, moves focus into an open quick product find window when asked
        /// to, and finally opens the cell editor.
        /// </summary>
        private void dataGrid1_CurrentColumnChanged(object sender, DevExpress.Xpf.Grid.CurrentColumnChangedEventArgs e) {
            // Column changes raised while the control is still loading are ignored, so none of the
            // logic below runs against a half-built grid.
            if (!IsInitialized) return;
            // mIsEnter is true while the handler is skipping columns on its own. This keeps the
            // percent-price notice from appearing when that read-only column is only being passed
            // over.
            if (dataGrid1.CurrentColumn == col_PercentPrice && col_PercentPrice.ReadOnly && !mIsEnter) {
                MjLib.MsgBox.ShowInformation("% 단가 적용 기준에 체크가 되어야 활성화됩니다.", "");
            }

            // Unless this is the first focus of the grid or Enter is held or reported pressed, the
            // handler stops here. The skipping, dialogs and editor opening below therefore happen
            // only during Enter navigation.
            if (!m_bFirstGridFocus && !System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.Return) && !dataGrid1.IsEnterKeyPressed)
                return;
            // A null new column with a hidden pname column brings pname back and makes it current.
            // That assignment raises this handler again.
            if (e.NewColumn == null && !col_pname.Visible) {
                col_pname.Visible = true;
                dataGrid1.CurrentColumn = col_pname;
                return;
            }
            // m_bMoveLastRow is a one-shot request. It is cleared before CurrentColumn is set
            // below, because that assignment re-enters this handler and would otherwise repeat the
            // move.
            if (m_bMoveLastRow) {
                m_bMoveLastRow = false;
                tableView1.MoveLastRow();
                // IsTabStopColumn is handed in as the test for the first column to stop at, so its
                // row-dependent rules and side effects also apply here.
                dataGrid1.CurrentColumn = dataGrid1.GetFirstTabColumn(IsTabStopColumn);
                dataGrid1.UnselectAll();
                dataGrid1.SelectItem(dataGrid1.View.FocusedRowHandle);

                // The editor is opened after 100 ms, once the row move and selection have settled.
                // The timer stops on its first tick, so it fires once, and it skips ShowEditor if
                // an editor is already active.
                var timer = new System.Windows.Threading.DispatcherTimer {Interval = System.TimeSpan.FromMilliseconds(100)};
                timer.Start();
                timer.Tick += (sender2, args) => {
                    timer.Stop();
                    if (tableView1.ActiveEditor == null) {
                        tableView1.ShowEditor(true);
                    }
                };
                return;
            }
            if (e.NewColumn == null)
                return;
            // IsTabStopColumn can itself queue the expiry dialog or move to the next cell for
            // expriation_date_sale, so this call may change focus on its own.
            bool isTabStop = IsTabStopColumn(e.NewColumn.FieldName);
            if (!isTabStop) //단순 셀에 포커스가 옮겨진 경우이므로
            {
                // Marks the coming column change as an automatic skip, then moves on. Each
                // consecutive non-stop column is passed over by another run of this handler.
                mIsEnter = true;
                tableView1.MoveNextCell();
            } else {
                mIsEnter = false;
                // Applies to the expiry column of a row with a product name, when the expiry
                // add-on is on. It does not apply when m_bTabCheck is set and the old search
                // window option is off, because IsTabStopColumn already handles that case.
                if (GVar.ConfigDB.AddonExpriation && e.NewColumn.FieldName == "expriation_date_sale" && isTabStop && !(m_bTabCheck && !bool.Parse(GVar.ConfigPC.GetValue("(구)상품검색창사용", false.ToString()))) && dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, "pname").ToString() != "") {
                    var strSql = string.Empty;
                    strSql = " SELECT a.expriation_yn ";
                    strSql += " FROM product_m AS a ";
                    strSql += " WHERE code=" + dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, "pcode")?.ToString();
                    System.Data.DataRow nRow = GVar.Db.GetDataRow(strSql);
                    // A missing product row is handled like a flag of 0: the cell is skipped. A
                    // flag of 1 queues the dialog through BeginInvoke, so it opens after this
                    // event finishes rather than inside it.
                    if (nRow != null && GMod.ConvertToInt(nRow["expriation_yn"].ToString()) == 1) {
                        Dispatcher.BeginInvoke(new System.Action(ExpriationButtonClick), null);
                    } else {
                        mIsEnter = true;
                        tableView1.MoveNextCell();
                    }
                }
                // Same pattern for the lot column, using product_m.mj_lot_yn. This branch has no
                // m_bTabCheck exclusion.
                if (GVar.ConfigDB.AddonLotManage && e.NewColumn.FieldName == "lot_code_sale" && isTabStop && dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, "pname").ToString() != "") {
                    var strSql = string.Empty;
                    strSql = " SELECT a.mj_lot_yn ";
                    strSql += " FROM product_m AS a ";
                    strSql += " WHERE code=" + dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, "pcode")?.ToString();
                    System.Data.DataRow nRow = GVar.Db.GetDataRow(strSql);
                    if (nRow != null && GMod.ConvertToInt(nRow["mj_lot_yn"].ToString()) == 1) {
                        Dispatcher.BeginInvoke(new System.Action(LotCodeButtonClick), null);
                    } else {
                        mIsEnter = true;
                        tableView1.MoveNextCell();
                    }
                }
            }

            // A nonzero m_iFocusProd hands focus to the matching quick find window once. It is
            // reset to 0 after the search, whether or not such a window was found.
            if (m_iFocusProd > 0) {
                // iFocusProd : 1(정식품목), 2(비정식품목), 3(기타)
                if (m_iFocusProd == 1) {
                    ////
                    ///// 정식품목
                    ////
                    foreach (System.Windows.Window window in System.Windows.Application.Current.Windows) {
                        // The check is an exact type match, so derived window types are not
                        // matched, and the break below stops at the first matching window.
                        if (window.GetType() == typeof (ProductFindWindow_Quick)) {
                            ((ProductFindWindow_Quick) window).dataGrid1.Focus();
                            // The form setting "2차검색여부" is parsed with bool.Parse. When it is
                            // true, "2차검색종류" picks the search box to focus by index 0 to 5. Any
                            // other index leaves focus on the window's grid, which was focused
                            // just above.
                            if (bool.Parse(((ProductFindWindow_Quick) window).m_cfgForm.GetValue("2차검색여부", false.ToString()))) {
                                switch (GMod.ConvertToInt(((ProductFindWindow_Quick) window).m_cfgForm.GetValue("2차검색종류", "0"))) {
                                    case 0: // 품명
                                        ((ProductFindWindow_Quick) window).txtPname.Focus();
                                        break;
                                    case 1: // 규격
                                        ((ProductFindWindow_Quick) window).txtPnorm.Focus();
                                        break;
                                    case 2: // 비고
                                        ((ProductFindWindow_Quick) window).txtRemarks.Focus();
                                        break;
                                    case 3: // 산지
                                        ((ProductFindWindow_Quick) window).txtLoadplace.Focus();
                                        break;
                                    case 4: // 수량
                                        // The quantity case only takes focus when the window shows
                                        // multiple quantities. It also puts the window grid on its
                                        // "qty" column.
                                        if (((ProductFindWindow_Quick) window).m_parms.IsMultiQtyView) {
                                            ((ProductFindWindow_Quick) window).dataGrid1.View.Focus();
                                            ((ProductFindWindow_Quick) window).dataGrid1.CurrentColumn = ((ProductFindWindow_Quick) window).dataGrid1.Columns["qty"];
                                            ((ProductFindWindow_Quick) window).dataGrid1.View.Focusable = true;
                                        }
                                        break;
                                    case 5: // 명칭검색
                                        ((ProductFindWindow_Quick) window).txtNameSearch.Focus();
                                        break;
                                }
                            }
                            break;
                        }
                    }
                } else if (m_iFocusProd == 2) {
                    ////
                    ///// 비정품품목
                    ////
                    foreach (System.Windows.Window window in System.Windows.Application.Current.Windows) {
                        // Unlike the formal window, this grid is focused only when the second
                        // search is off. This window has no case 5, and case 4 does not select a
                        // quantity column.
                        if (window.GetType() == typeof (ProductInformalFindWindow_Quick)) {
                            if (bool.Parse(((ProductInformalFindWindow_Quick) window).m_cfgForm.GetValue("2차검색여부", false.ToString()))) {
                                switch (GMod.ConvertToInt(((ProductInformalFindWindow_Quick) window).m_cfgForm.GetValue("2차검색종류", "0"))) {
                                    case 0: // 품명
                                        ((ProductInformalFindWindow_Quick) window).txtPname.Focus();
                                        break;
                                    case 1: // 규격
                                        ((ProductInformalFindWindow_Quick) window).txtPnorm.Focus();
                                        break;
                                    case 2: // 비고
                                        ((ProductInformalFindWindow_Quick) window).txtRemarks.Focus();
                                        break;
                                    case 3: // 산지
                                        ((ProductInformalFindWindow_Quick) window).txtLoadplace.Focus();
                                        break;
                                    case 4: // 수량
                                        if (((ProductInformalFindWindow_Quick) window).m_parms.IsMultiQtyView) {
                                            ((ProductInformalFindWindow_Quick) window).dataGrid1.View.Focus();
                                            ((ProductInformalFindWindow_Quick) window).dataGrid1.View.Focusable = true;
                                        }
                                        break;
                                }
                            } else {
                                ((ProductInformalFindWindow_Quick) window).dataGrid1.Focus();
                            }
                            break;
                        }
                    }
                }

                m_iFocusProd = 0;
            }

            // Opens the editor on the cell just reached, except in quick product mode.
            if (!m_bQuickProdYn) {
                tableView1.ShowEditor(true);
            }
        }

        /// <summary>
        /// Decides whether Enter navigation stops at a field. A null stop list makes every field a
        /// stop. Fields not in m_gridTabStops never stop. The row-based exclusions below apply only
        /// when the old search window option or m_bTabCheck is on.
        /// </summary>
        private bool IsTabStopColumn(string _fieldName) {
            if (m_gridTabStops == null)
                return true;
            bool result = m_gridTabStops.Contains(_fieldName);
            if (result) {
                if (bool.Parse(GVar.ConfigPC.GetValue("(구)상품검색창사용", false.ToString())) || m_bTabCheck) //(구)상품검색창사용에 체크가 된 경우 상품검색창에서 처리하고 나온 이후 이동처리함
                {
                    if (_fieldName == "vat") {
                        // vat is not a stop for inclusive or no-tax VAT types. Otherwise the
                        // focused row must have a normal tax type and a nonzero supply amount; for
                        // example, a row with sup_amt 0 passes over vat.
                        if (cmbVattype.SelectedIndex == (int) TaxCalculateType.INCLUDE || cmbVattype.SelectedIndex == (int) TaxCalculateType.NO_TAX) {
                            result = false;
                        } else {
                            var focusRow = (System.Data.DataRowView) dataGrid1.GetFocusedRow();
                            // A DBNull supply amount counts as 0. The cast assumes the column
                            // holds a double.
                            double supAmt = focusRow["sup_amt"] == System.DBNull.Value ? 0 : (double) focusRow["sup_amt"];
                            if (focusRow["tax_type"] == System.DBNull.Value || System.Convert.ToSByte(focusRow["tax_type"]) != System.Convert.ToSByte(TaxType.NORMAL_TAX) || supAmt == 0) // 부가세구분이 일반과세가 아니면 부가세 필드 수정불가
                            {
                                result = false;
                            }
                        }
                    } else if (_fieldName == "box_qty") {
                        var focusRow = (System.Data.DataRowView) dataGrid1.GetFocusedRow();
                        // box_qty is a stop only when the product has a nonzero packqty, and
                        // bowl_qty only when bowlpackqty is nonzero. DBNull counts as zero.
                        if (focusRow["packqty"] == System.DBNull.Value || (int) focusRow["packqty"] == 0) {
                            result = false;
                        }
                    } else if (_fieldName == "bowl_qty") {
                        var focusRow = (System.Data.DataRowView) dataGrid1.GetFocusedRow();
                        if (focusRow["bowlpackqty"] == System.DBNull.Value || (int) focusRow["bowlpackqty"] == 0) {
                            result = false;
                        }
                    } else if (_fieldName == "expriation_date_sale" && !bool.Parse(GVar.ConfigPC.GetValue("(구)상품검색창사용", false.ToString()))) {
                        var strSql = string.Empty;
                        strSql = " SELECT a.expriation_yn ";
                        strSql += " FROM product_m AS a ";
                        strSql += " WHERE code=" + dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, "pcode")?.ToString();
                        System.Data.DataRow nRow = GVar.Db.GetDataRow(strSql);
                        if (nRow != null && GMod.ConvertToInt(nRow["expriation_yn"].ToString()) == 1) {
                            var focusRow = (System.Data.DataRowView) dataGrid1.GetFocusedRow();
                            if (focusRow["pname"] == System.DBNull.Value || focusRow["pname"].ToString() == "") {
                                // The result turns false only for an expiry-managed product with
                                // an empty name. In the skip branch the result stays true even
                                // though focus has already moved.
                                result = false;
                            }
                            Dispatcher.BeginInvoke(new System.Action(ExpriationButtonClick), null);
                            tableView1.Focus();
                        } else {
                            mIsEnter = true;
                            tableView1.MoveNextCell();
                        }
                    } else if (_fieldName == "expriation_date" && m_bizMode == BizMode.SALE) {
                        // 소비기한 입력제어
                        var focusedRow = dataGrid1.GetFocusedRow() as System.Data.DataRowView;
                        // In SALE mode, rows that IsBuyExpOutRow reports are not stops. The same
                        // test blocks editing in tableView1_ShowingEditor.
                        if (focusedRow != null && IsBuyExpOutRow(focusedRow.Row)) {
                            result = false;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Decides, column by column, whether the grid may open an editor on the focused row, and
        /// cancels with a short floating message where needed. After the column checks, a sale type
        /// in the free category also locks every price-related column.
        /// </summary>
        private void tableView1_ShowingEditor(object sender, DevExpress.Xpf.Grid.ShowingEditorEventArgs e) {
            var row = (System.Data.DataRowView) e.Row;
            // vat is locked only when two things hold together: the VAT setup rules out editing,
            // and the focused column is vat and appears in MainGrid_TabStop2. With the default
            // list "pname;qty;price", which has no vat, this branch never cancels.
            if (e.Column == col_vat) {
                bool isNoVatType = false;
                if (cmbVattype.SelectedIndex == (int) TaxCalculateType.INCLUDE || cmbVattype.SelectedIndex == (int) TaxCalculateType.NO_TAX) {
                    isNoVatType = true;
                } else if (row["tax_type"] == System.DBNull.Value || System.Convert.ToSByte(row["tax_type"]) != System.Convert.ToSByte(TaxType.NORMAL_TAX)) // 부가세구분이 일반과세가 아니면 부가세 필드 수정불가
                  {
                    isNoVatType = true;
                }

                bool isExistsVat = false;
                string[] viewTabstop2 = m_cfgForm.GetValue("MainGrid_TabStop2", "pname;qty;price").Split(';'); // 포커스 가는 셀

                if (tableView1.FocusedColumn.FieldName == "vat") {
                    for (int i = 0; i < viewTabstop2.Length; i++) {
                        if (viewTabstop2[i] == "vat") {
                            isExistsVat = true;
                            break;
                        }
                    }
                }
                if (isNoVatType & isExistsVat) {
                    e.Cancel = true;
                    MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.Str04304, false, 1000);
                    return;
                }
            } else if (e.Column == col_tax_type) {
                // Tax type can be edited only on a line whose pcode is exactly 1; a DBNull pcode
                // also cancels. m_bShowEditorNo suppresses the message but not the cancel.
                if (row["pcode"] == System.DBNull.Value || (int) row["pcode"] != 1) // 전표의 구분이 메모가 아니면
                {
                    e.Cancel = true;
                    if (!m_bShowEditorNo) {
                        MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.Str04305, false, 1000);
                    }
                    return;
                }
            } else if (e.Column == col_box_qty) {
                // 포장 수량
                if (row["packqty"] == System.DBNull.Value || (int) row["packqty"] == 0) // 포장 수량이 없을 경우
                {
                    // Cancels without any message, unlike most of the other branches.
                    e.Cancel = true;
                    return;
                }
            } else if (e.Column == col_bowl_qty) {
                // 곽 수량
                if (row["bowlpackqty"] == System.DBNull.Value || (int) row["bowlpackqty"] == 0) // 포장 수량이 없을 경우
                {
                    e.Cancel = true;
                    return;
                }
            } else if (e.Column == col_indvdlzsuplyqty) {
                //낱개 회수
                if (!row["suplyflagcode"].ToString().Equals("5")) {
                    //판매
                    e.Cancel = true;
                    if (!m_bShowEditorNo) {
                        MjWpfForms.FloatMsg.Show("공급 구분이 회수일때만 입력가능합니다.", false, 1000);
                    }
                    return;
                }
            } else if (e.Column == col_suplyFlagCode) {
                //판매
                if (row["suplyflagcode"].ToString().Equals("5") && !row["indvdlzSuplyQty"].ToString().Equals("0")) {
                    e.Cancel = true;
                    MjWpfForms.FloatMsg.Show("포장내수량중 낱개 회수수량이 입력되어있습니다..", false, 1000);
                    return;
                }
            } else if (e.Column == col_expriation_date) {
                if (GVar.ConfigDB.AddonExpriation && m_bizMode == BizMode.SALE) {
                    // Checked only with the expiry add-on in SALE mode. A product whose
                    // expriation_yn is 0 cannot take an expiry date, and a flagged product is
                    // still blocked when IsBuyExpOutRow matches the row.
                    if (System.Convert.ToSByte(row["expriation_yn"]) == 0) {
                        e.Cancel = true;
                        if (!m_bShowEditorNo) {
                            MjWpfForms.FloatMsg.Show("[소비기한]관리제품만 소비기한 입력가능!", false, 1000);
                        }
                        return;
                    } else {
                        // 소비기한 입력제어
                        if (IsBuyExpOutRow(row.Row)) {
                            e.Cancel = true;
                            return;
                        }
                    }
                }
            } else if (e.Column == col_lot_code) {
                if (GVar.ConfigDB.AddonLotManage && m_bizMode == BizMode.SALE) {
                    if (System.Convert.ToSByte(row["mj_lot_yn"]) == 0) {
                        e.Cancel = true;
                        if (!m_bShowEditorNo) {
                            MjWpfForms.FloatMsg.Show("[로트번호]관리제품만 로트번호 입력가능!", false, 1000);
                        }
                        return;
                    }
                }
            } else if (e.Column == col_animal_no) {
                // Unlike the expiry and lot checks, this one does not depend on SALE mode; the
                // add-on and the row's animal_type decide it.
                if (GVar.ConfigDB.AddonAnimalTrace && System.Convert.ToSByte(row["animal_type"]) == 0) {
                    e.Cancel = true;
                    if (!m_bShowEditorNo) {
                        MjWpfForms.FloatMsg.Show("[축산물이력제]축산물만 이력번호 입력가능!", false, 1000);
                    }
                    return;
                }
            }

            // Every branch above returns after cancelling. This check stops the handler when the
            // arguments already arrive cancelled.
            if (e.Cancel) {
                return;
            }

            // 무상일때 가격관련 필드 입력 불가
            if (GMod.GetSaleTypesCategory((SaleType) System.Convert.ToSByte(row["slip_type"])) == SaleTypesCategory.FreeCategory) {
                if (e.Column == col_price || e.Column == col_dc || e.Column == col_sup_amt || e.Column == col_vat || e.Column == col_tot_amt) {
                    e.Cancel = true;
                    MjWpfForms.FloatMsg.Show(string.Format(J3Main.Properties.Resources.Str04302, dataGrid1.GetCellDisplayText(e.RowHandle, col_slip_type), e.Column.Header.ToString()), false, 1000);
                    return;
                }
            }
        }


        /// <summary>
        /// Receiving details open only with the add-on and bAllalor2023 on, on a left double-click
        /// in the sync column, and only for saved lines, since seq 0 is skipped.
        /// </summary>
        private void dataGrid1_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            if (!GVar.ConfigDB.AddonAllalor) {
                return;
            }
            // teldenia 20230701~ 전표의 추가 구분으로 판매 수정화면이 가능하도록 수정
            if (!bAllalor2023) {
                return;
            }

            if (e.ChangedButton != System.Windows.Input.MouseButton.Left) return;
            // Only the sync-status column reacts. The focused row is read through FocusedRowHandle
            // rather than through the clicked cell.
            if (dataGrid1.CurrentColumn == col_out_sync_yn_allalor_name) {
                var nRow = dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as System.Data.DataRowView;
                if (nRow == null) {
                    return;
                }
                // seq is parsed from its text, so a non-numeric value throws instead of returning.
                if (int.Parse(nRow.Row["seq"].ToString()) <= 0) {
                    return;
                }
                ReceivingChange_Allalor(nRow.Row);
            }
        }

        /// <summary>
        /// This finds the receiving number through the order sub-detail that points at this sale
        /// line (dest_midx/dest_seq), then shows every line received under that number with
        /// warehousinng_allalor = 2.
        /// </summary>
        private void ReceivingChange_Allalor(System.Data.DataRow _nRow) {
            System.Data.DataTable dtOrg = null;
            string warehousinng_allalor_num = string.Empty;
            string strSql = string.Empty;
            string strSql2 = string.Empty;
            bool foreign = false;

            // GROUP BY collapses the order sub-detail lines that share a receiving number. An
            // empty result means no number was found, and the method reports this and stops.
            strSql = "SELECT a.warehousinng_allalor_num";
            strSql += " FROM buy_ord_d AS a";
            strSql += " INNER JOIN buy_ord_sd AS b ON a.midx = b.midx AND a.seq = b.seq";
            strSql += " WHERE";
            strSql += " b.dest_midx = " + _nRow["midx"].ToString();
            strSql += " AND b.dest_seq = " + _nRow["seq"].ToString();
            strSql += " GROUP BY a.warehousinng_allalor_num";
            warehousinng_allalor_num = GVar.Db.ExecuteScalar(strSql, false);
            if (warehousinng_allalor_num == "") {
                System.Windows.MessageBox.Show("해당전표의 입고번호를 찾을수 없습니다.", "확인");
                return;
            }

            strSql = GetReceivingChangeSql(_nRow);
            // The receiving number is escaped before it goes into the quoted literal: backslashes
            // are doubled first, then quotes. Only lines with warehousinng_allalor = 2 are kept,
            // ordered by midx and seq.
            strSql2 = string.Format("{0} WHERE d.warehousinng_allalor_num = '{1}' AND d.warehousinng_allalor = 2 order by d.midx, d.seq", strSql, warehousinng_allalor_num?.Replace("\\", "\\\\").Replace("'", "''"));

            // A null table and an empty table both give the same message and end the method.
            dtOrg = GVar.Db.GetDataTable(strSql2, true, false);

            if (dtOrg == null) {
                System.Windows.MessageBox.Show("해당전표의 입고완료내역을 불려오지 못하였습니다.", "확인");
                return;
            } else if (dtOrg.Rows.Count == 0) {
                System.Windows.MessageBox.Show("해당전표의 입고완료내역을 불려오지 못하였습니다.", "확인");
                return;
            }

            // Supply, VAT and total are replaced by their allalor amounts, and the foreign total
            // takes the same total. AcceptChanges then makes the rows look unmodified to the
            // dialog.
            foreach (System.Data.DataRow row in dtOrg.Rows) {
                row["sup_amt"] = row["sup_amt_allalor"];
                row["vat"] = row["vat_allalor"];
                row["tot_amt"] = row["tot_amt_allalor"];
                row["tot_amt_f"] = row["tot_amt_allalor"];
            }
            dtOrg.AcceptChanges();

            // The foreign flag comes from the first row only. Values other than 0 and 1 leave
            // foreign false.
            if (GMod.ConvertToInt(dtOrg.Rows[0]["foreign_allalor"]) == 0) {
                foreign = false;
            } else if (GMod.ConvertToInt(dtOrg.Rows[0]["foreign_allalor"]) == 1) {
                foreign = true;
            }

            // The dialog is modal and owned by this control's Owner. Every result it returns leads
            // to the method ending with no further action.
            var result = new AllalorOrderReceivingCheckWindow(dtOrg, foreign, false, true) {Owner = Owner}.ShowDialog();
            if (result == null)
                return;
            if (result == false) {
                return;
            }
            return;
        }

        /// <summary>
        /// Returns a SELECT that has no WHERE clause; the caller appends the WHERE and ORDER BY, so
        /// the string must end with its last JOIN. Product details and stock are tied to the login
        /// user's office, and stock also to the scode of the given sale row.
        /// </summary>
        private string GetReceivingChangeSql(System.Data.DataRow _nRow) {
            string result = string.Empty;

            result = " SELECT DATE_FORMAT(m.orddate, '%Y-%m-%d') as orddate, m.deliverydate, m.midx, d.seq, m.route, m.ordstate";
            result += ", c.comp_name, c.comp_alias, m.remarks as master_remarks, e.name as ord_charge_name, d.pcode, d.pname, d.pnorm";
            result += ", m.ccode, c.code2 AS ccode2";
            result += ", c.code1 AS ccode1"; // 거래처 코드1
            // non_qty is the ordered quantity minus the total shipped, and remain_amt prices that
            // shortfall. For example, qty 10 with out_tot_qty 4 at price 500 gives non_qty 6 and
            // remain_amt 3000.
            result += " , d.qty, d.delivery_qty, d.cancel_qty, d.delay_qty, d.keep_qty, d.qty - d.out_tot_qty as non_qty, (d.qty - out_tot_qty) * price AS remain_amt, d.remarks AS detail_remarks, pd.loadplace";
            result += " , m.consignee_name, m.consignee_telno, m.consignee_hpno, CONCAT(m.consignee_zipcode, ' ', m.consignee_addr_m, ' ', m.consignee_addr_d) as consignee_address";
            result += " , m.transport_msg, m.tracking_number";
            result += ", cd.name as freight_term_name, p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, pd.buyprice AS buy_price, pd.saleprice AS sale_price";
            result += ", d.box_qty, d.pce_qty";
            result += ", d.data_created, d.data_creator, d.data_updated, d.data_updater";
            result += ", d.input_type";

            // Domestic customers (foreign_allalor 0) get the won price columns and foreign ones get
            // the _f columns; the other set is 0.
            result += ", CASE WHEN c.foreign_allalor = 0 THEN d.price ELSE 0 END AS price";
            result += ", CASE WHEN c.foreign_allalor = 0 THEN d.sup_amt ELSE 0 END AS sup_amt";
            result += ", CASE WHEN c.foreign_allalor = 0 THEN d.vat ELSE 0 END AS vat";
            result += ", CASE WHEN c.foreign_allalor = 0 THEN d.tot_amt ELSE 0 END AS tot_amt";
            result += ", CASE WHEN c.foreign_allalor = 1 THEN d.price ELSE 0 END AS price_f";
            result += ", CASE WHEN c.foreign_allalor = 1 THEN d.tot_amt ELSE 0 END AS tot_amt_f";

            // The stock join is a LEFT JOIN, so a product with no stock_current row still appears,
            // with jqty 0.
            result += ", IFNULL(sc.qty, 0) as jqty";
            result += ", d.invoiceno_cnt, m.invoiceno_moto, m.ocode, DATE_FORMAT(m.deliverydate, '%Y-%m-%d') AS deliverydate_print, d.midx_cnt, d.seq_cnt, m.invoiceno_moto";
            // midx_cnt_yn is 0 when midx_cnt is 0 and 1 for any other value.
            result += ", case when d.midx_cnt = 0 THEN 0 ELSE 1 END midx_cnt_yn";

            result += " , d.dc_bigo";
            result += " , d.etc_price, d.etc_bigo, c.foreign_allalor";
            result += " , d.out_allalor_qty, d.out_allalor_box_qty, d.out_allalor_pce_qty";
            // Remaining quantities subtract the amount already shipped and the cancelled amount.
            // The cancelled amount is split into boxes and pieces by packqty: packqty 10 with
            // cancel_qty 23 removes 2 boxes (23 DIV 10) and 3 pieces (23 MOD 10). With packqty 0,
            // the whole cancellation counts as pieces.
            result += " , (d.qty - d.out_allalor_qty - d.cancel_qty) AS remain_allalor_qty";
            result += " , (d.box_qty - d.out_allalor_box_qty - IFNULL(CASE WHEN p.packqty = 0 THEN 0 ELSE d.cancel_qty DIV p.packqty END, 0)) AS remain_allalor_box_qty";
            result += " , (d.pce_qty - d.out_allalor_pce_qty - IFNULL(CASE WHEN p.packqty = 0 THEN d.cancel_qty ELSE MOD(d.cancel_qty, p.packqty) END, 0)) AS remain_allalor_pce_qty";

            result += " , d.warehousinng_allalor";
            result += " , p.packqty, p.bowlpackqty";

            result += " , d.chrriage_i_allalor, d.tariff_f_allalor, d.vat_f_allalor, d.exchange_f_allalor";
            result += " , d.chrriage_f_allalor, d.commission_f_allalor";

            result += " , d.tax_type, c.vattype";

            result += " , d.sup_amt_allalor, d.vat_allalor, d.tot_amt_allalor, d.calc_cost_allalor, m.gcode";

            result += " , d.warehousinng_allalor_seq, IFNULL(d.warehousinng_allalor_num, '') AS warehousinng_allalor_num, d.warehousinng_allalor_yn, d.warehousinng_allalor_date";
            result += " , d.out_tot_qty, d.out_zero_qty";

            // All joins up to stock are INNER JOINs. An order line is therefore left out if its
            // customer, employee, product, office product detail, freight term entry or product
            // category has no match.
            result += " FROM " + "buy_ord_m" + " AS m";
            result += " INNER JOIN " + "buy_ord_d" + " AS d ON (m.midx = d.midx)";
            result += " INNER JOIN " + "customers" + " AS c ON (m.ccode = c.code)";
            result += " INNER JOIN " + "employees" + " AS e ON (m.charge_code = e.code)";
            result += " INNER JOIN " + "product_m" + " AS p ON (d.pcode = p.code)";
            result += " INNER JOIN " + "product_d" + " AS pd ON (pd.pcode = d.pcode AND pd.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";

            // The code dictionary table and its extra join condition come from GMod, and the join
            // is limited to category 16 matched on the order's freight_term.
            result += " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " AS cd ON (cd.cate_code = 16 AND cd.code = m.freight_term" + GMod.GetTransWhr("cd") + ")";
            result += " INNER JOIN " + "product_category" + " AS pc ON (p.prod_cate_code = pc.code)";
            result += " LEFT JOIN " + "stock_current" + " AS sc ON (p.code = sc.pcode AND sc.ocode = " + GVar.LoginUser.OfficeCode.ToString() + " AND sc.scode = " + _nRow["scode"].ToString() + ")";

            return result;
        }

        private void ButtonEditSettings_DefaultButtonClick(object sender, System.Windows.RoutedEventArgs e) {
            // The cell's work is deferred through BeginInvoke, so CellButtonClick runs after the
            // click event has finished.
            Dispatcher.BeginInvoke(new System.Action(CellButtonClick), null);
        }

        // 이전에 하던 방식(주로 메모)으로 버튼 클릭 이벤트 처방
        private void CellButtonClick() {
            if (dataGrid1.View.ActiveEditor == null) {
                return;
            }
            // An empty value is first set to 1, so the following assignment of an empty string is
            // a real change that the editor records. Closing the editor and reopening it then
            // keeps the cell in edit mode.
            if (System.Convert.ToString(dataGrid1.View.ActiveEditor.EditValue) == string.Empty) {
                dataGrid1.View.ActiveEditor.EditValue = 1;
            }
            dataGrid1.View.ActiveEditor.EditValue = string.Empty;
            // 글자가 지워지는 상대에서 버튼을 클릭하면 수정이 되지 않아 사용자가 저장된걸 확인 못하는 경우가 생김.
            dataGrid1.View.CloseEditor();
            dataGrid1.View.ShowEditor();
        }
    }
}

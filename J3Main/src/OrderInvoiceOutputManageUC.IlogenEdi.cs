/*
 * Turns selected order-detail rows into carrier shipping labels and prints them. The EDI button
 * checks the selection and copies it, loads the sender's office data and the carrier keys, and
 * hands off to a per-carrier transmit method. For the Ilogen path, Edi_Ilogen_Print gives each row
 * a slip number and a daily sequence, sends it, saves it to ilogen_invoice, writes the number back
 * to the order tables and syncs the storefront order. State lives in shared fields.
 * m_sPrintinvoice holds the quoted invoice list that the print queries use. m_dtTable is the
 * loaded grid data. m_sPartner_key and m_sApi_key are overwritten per row before each storefront
 * update.
 */
using System;
using System.Data;
using System.Linq;
using Microsoft.Win32;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using J3Main.DbObject;
using MjLib;
using MjWpfForms;
using MjWpfControls;

namespace J3Main {
    /// <summary>
    /// OrderInvoiceOutputManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class OrderInvoiceOutputManageUC : MdiChildCommon {
        #region Private Method

        /// <summary>
        /// Copies the freight and box-type codes of one edited row onto every grid row in its group
        /// and recomputes shipcharge for each one. When AddonZalrenex is set, it also saves the two
        /// codes to sale_ord_d for each row.
        /// </summary>
        private void ChangeFrtAndBox(DataRow _dtRow) {
            DataRow[] arrRow;
            string colname = string.Empty;
            // Rows are grouped differently by mode. With AddonZalrenex, a group is all rows of the
            // same order (midx) with identical consignee and shipper name and address. Otherwise a
            // group is all rows sharing invoicenum and midx.
            if (GVar.ConfigDB.AddonZalrenex) {
                // Single quotes are doubled so that a name such as O'Brien stays inside the quoted
                // literal of the DataTable.Select filter.
                colname = string.Format("consignee_name = '{0}' AND consignee_address = '{1}' AND shipper = '{2}' AND ship_addr = '{3}' AND midx = {4}",
                    _dtRow["consignee_name"].ToString().Replace("'", "''"), _dtRow["consignee_address"].ToString().Replace("'", "''"), _dtRow["shipper"].ToString().Replace("'", "''"), _dtRow["ship_addr"].ToString().Replace("'", "''"), _dtRow["midx"].ToString());

                arrRow = m_dtTable.Select(colname);
            }
            else {
                // invoicenum and midx are put in unquoted, so this filter works only while both
                // values are numeric text.
                arrRow = m_dtTable.Select("invoicenum = " + _dtRow["invoicenum"].ToString() + " AND midx = " + _dtRow["midx"].ToString());
            }

            if (arrRow.Length != 0) {
                for (int ii = 0; ii < arrRow.Length; ii++) {
                    // The codes are assigned as strings. The DataTable converts them to the
                    // column's own type, so the value read back below may be an int.
                    arrRow[ii]["invoiceno_frt_dv_cd"] = _dtRow["invoiceno_frt_dv_cd"].ToString();
                    arrRow[ii]["invoiceno_box_type_cd"] = _dtRow["invoiceno_box_type_cd"].ToString();

                    // The charge is picked only when the stored box type is an int. For example,
                    // code 3 gives 3250 and code 5 gives 0. Any other int, or a non-int value such
                    // as a string or DBNull, falls back to 2200.
                    object oo = arrRow[ii]["invoiceno_box_type_cd"];
                    if (oo is int) {
                        switch ((int)oo) {
                            case 1:
                                arrRow[ii]["shipcharge"] = 2200;
                                break;
                            case 2:
                                arrRow[ii]["shipcharge"] = 2700;
                                break;
                            case 3:
                                arrRow[ii]["shipcharge"] = 3250;
                                break;
                            case 4:
                                arrRow[ii]["shipcharge"] = 4700;
                                break;
                            case 5:
                                arrRow[ii]["shipcharge"] = 0;
                                break;
                            default:
                                arrRow[ii]["shipcharge"] = 2200;
                                break;
                        }
                    }
                    else {
                        arrRow[ii]["shipcharge"] = 2200;
                    }

                    // AcceptChanges marks the row as unchanged, so these local edits don't appear
                    // as pending changes in the grid table.
                    arrRow[ii].AcceptChanges();

                    // Only this mode saves the codes to the database, one UPDATE per row keyed by
                    // midx and seq. In the other mode the change exists only in memory.
                    if (GVar.ConfigDB.AddonZalrenex) {
                        string sql = string.Empty;

                        sql = string.Format("UPDATE sale_ord_d SET invoiceno_frt_dv_cd = {0}, invoiceno_box_type_cd = {1} WHERE midx = {2} AND seq = {3}",
                            arrRow[ii]["invoiceno_frt_dv_cd"].ToString(), arrRow[ii]["invoiceno_box_type_cd"].ToString(), arrRow[ii]["midx"].ToString(), arrRow[ii]["seq"].ToString());

                        GVar.Db.ExecuteNonQuery(sql);
                    }
                }
            }
        }

        /// <summary>
        /// Saves one column of a grid row into sale_ord_d_invoice, matching sdmidx and sdseq to the
        /// row's midx and seq. colname must name a column that exists both in the row and in that
        /// table, because it is used for both.
        /// </summary>
        private void ChangeInfo(DataRow _dtRow, string colname) {
            string sql = string.Empty;

            // The value is quoted with doubled single quotes. colname itself is placed in the
            // statement as written.
            sql = string.Format("UPDATE sale_ord_d_invoice SET {0} = '{1}' WHERE sdmidx = {2} AND sdseq = {3}", colname, _dtRow[colname].ToString().Replace("'", "''"), _dtRow["midx"].ToString(), _dtRow["seq"].ToString());
            GVar.Db.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// When the grid holds exactly one row and no editor is open, focusing the view opens the
        /// cell editor right away, so typing goes straight into the cell.
        /// </summary>
        private void dataview_GotFocus(object sender, System.Windows.RoutedEventArgs e) {
            if (m_dtTable != null) {
                if (m_dtTable.Rows.Count == 1) {
                    if (dataview.ActiveEditor == null) {
                        dataview.ShowEditor();
                    }
                }
            }
        }

        private void dataview_ShowingEditor(object sender, ShowingEditorEventArgs e) {
        }

        /// <summary>
        /// Shows the print-option window modally over the same owner, using the form's config
        /// object.
        /// </summary>
        private void btnPrintOption_ilogen_Click(object sender, System.Windows.RoutedEventArgs e) {
            var window = new Godo5InvoiceOutputOptionWindow(m_cfgForm, 0) { Owner = this.Owner };
            window.ShowDialog();
            // Re-reads the settings after the dialog closes, so a change to the auto-print option
            // applies to the next EDI run.
            InitFormConfig();
        }

        private void InitFormConfig() {
            // The setting defaults to "False" when missing. bool.Parse throws if the stored text
            // is anything other than true or false, in any letter case.
            m_bAutoInvoicePrint = bool.Parse(m_cfgForm.GetValue("송장인쇄_송장출력시자동인쇄", false.ToString()));
        }

        /// <summary>
        /// Reprints labels for the selected rows that already have an invoice number. It fills
        /// m_sPrintinvoice and then calls the print routine for the carrier currently selected.
        /// </summary>
        private void btnPrint_ilogen_Click(object sender, System.Windows.RoutedEventArgs e) {
            if (m_dtTable == null) {
                System.Windows.MessageBox.Show("검색된 주문자료가 없습니다.", J3Main.Properties.Resources.Str01055);
                return;
            }

            if (dataGrid1.SelectedItems.Count == 0) {
                System.Windows.MessageBox.Show("인쇄할 주문자료가 선택되지 않았습니다.", J3Main.Properties.Resources.Str01055);
                return;
            }

            m_sPrintinvoice = string.Empty;

            // Builds a comma-separated list of quoted invoice numbers for a SQL IN clause. For
            // example, rows with A1, an empty value and B2 give "'A1', 'B2'". Blank numbers are
            // skipped, and a duplicate number is just listed twice.
            foreach (DataRowView drv in dataGrid1.SelectedItems) {
                DataRow dr = drv.Row;

                if (dr["invoiceno_det_moto"].ToString() != "") {
                    if (m_sPrintinvoice == "") {
                        m_sPrintinvoice = "'" + dr["invoiceno_det_moto"].ToString().Replace("'", "''") + "'";
                    }
                    else {
                        m_sPrintinvoice = m_sPrintinvoice + ", '" + dr["invoiceno_det_moto"].ToString().Replace("'", "''") + "'";
                    }
                }
            }

            if (m_sPrintinvoice == "") {
                System.Windows.MessageBox.Show("송장번호가 있는 자료가 선택되지 않았습니다.", J3Main.Properties.Resources.Str01055);
                return;
            }

            // Only the carrier that matches SelectedDeliveryCompany is printed. A value outside
            // these four does nothing.
            if (SelectedDeliveryCompany == DeliveryCompany.iLogen) {
                IlogenInvoicePrint();
            }
            else if (SelectedDeliveryCompany == DeliveryCompany.CJ) {
                CjInvoicePrint();
            }
            else if (SelectedDeliveryCompany == DeliveryCompany.OBRORA) {
                ObroraInvoicePrint();
            }
            else if (SelectedDeliveryCompany == DeliveryCompany.HANJIN) {
                HanjinInvoicePrint();
            }
        }

        /// <summary>
        /// Loads saved label data for every invoice in m_sPrintinvoice and opens the print preview.
        /// This runs after a manual reprint and after an EDI run when auto-print is on. An empty
        /// list returns right away.
        /// </summary>
        private void IlogenInvoicePrint() {
            DataTable dtTable;
            string sql = string.Empty;

            if (m_sPrintinvoice == string.Empty) {
                return;
            }

            #region allalor
            bool Flag_Message = false;
            // With AddonAllalor, if any selected detail row is already marked printed
            // (invoiceno_printyn = 1), the user must confirm before printing again. Answering No
            // cancels the whole print.
            if (GVar.ConfigDB.AddonAllalor) {
                // The inner query groups by print flag, so the outer count is 1 when any printed
                // row exists and 0 otherwise.
                sql = "SELECT COUNT(*) AS cnt FROM(";
                sql = sql + " SELECT a.invoiceno_printyn from sale_ord_d AS a";
                sql = sql + " WHERE";
                sql = sql + " a.invoiceno_det_moto IN (" + m_sPrintinvoice + ")";
                sql = sql + " GROUP BY a.invoiceno_printyn) AS a";
                sql = sql + " WHERE";
                sql = sql + " a.invoiceno_printyn = " + 1;
                // int.Parse assumes ExecuteScalar returns numeric text. COUNT(*) always gives one
                // row, so it is at least "0".
                if (int.Parse(GVar.Db.ExecuteScalar(sql, true)) > 0) {
                    Flag_Message = true;
                }

                if (Flag_Message) {
                    if (System.Windows.MessageBox.Show("기출력된 송장번호가 존재합니다.\n\n그래도 출력하시겠습니까?", J3Main.Properties.Resources.Str01055, System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question) == System.Windows.MessageBoxResult.No) {
                        return;
                    }
                }
            }
            #endregion

            sql = "SELECT";
            sql = sql + " a.invoice,";
            sql = sql + " a.sndCustNm, a.sndTelNo, a.sndHandNo, a.sndZipCd, a.sndZipSeq, a.sndCustAddr1, a.sndCustAddr2,";
            sql = sql + " a.rcvCustNm, a.rcvTelNo, a.rcvHandNo, a.rcvZipCd, a.rcvZipSeq, a.rcvCustAddr1, a.rcvCustAddr2,";
            sql = sql + " a.goodsNm, a.a1, a.a2, a.a3, a.a4, a.a5, a.a6, a.a7, a.freightcode, a.takeDt, a.remarks,";
            sql = sql + " a.rcvCustNm_Real, a.rcvTelNo_Real, a.rcvHandNo_Real, a.goodscnt, a.takesn, a.salesnm, a.bran_cd, a.bran_nm, a.sales_cd, a.sales_nm";

            #region allalor
            if (GVar.ConfigDB.AddonAllalor) {
                sql = sql + ", a.printname_allalor";
            }
            #endregion

            sql = sql + " FROM ilogen_invoice AS a ";
            sql = sql + " WHERE ";
            // The IN clause depends on m_sPrintinvoice already being a quoted, comma-joined list.
            // An empty list would be invalid SQL, which the early return prevents.
            sql = sql + " a.invoice IN (" + m_sPrintinvoice + ")";
            // Only rows with useyn = 2 are printed. Edi_Ilogen_Print sets that value after a
            // successful transmit and before Edi_Ilogen_After saves the row. Rows that failed to
            // transmit are never printed here. Results follow takesn, the daily sequence.
            sql = sql + " AND a.useyn = 2";
            sql = sql + " ORDER BY a.takesn";
            dtTable = GVar.Db.GetDataTable(sql, true, false);

            if (dtTable != null) {
                if (dtTable.Rows.Count > 0) {
                    InvoicePrintInit(dtTable);

                    #region allalor
                    // This runs after InvoicePrintInit returns, which is after the preview window
                    // is closed. It sets the print flag on every selected detail row not yet
                    // marked.
                    if (GVar.ConfigDB.AddonAllalor) {
                        sql = "UPDATE sale_ord_d AS a SET";
                        sql = sql + " a.invoiceno_printyn = 1";
                        // Assigning data_updated to itself keeps its stored value unchanged by
                        // this statement.
                        sql = sql + " , a.data_updated = a.data_updated";
                        sql = sql + " WHERE";
                        sql = sql + " a.invoiceno_det_moto IN (" + m_sPrintinvoice + ")";
                        sql = sql + " AND a.invoiceno_printyn = 0";
                        GVar.Db.ExecuteNonQuerySilent(sql);
                    }
                    #endregion
                }
            }
        }

        /// <summary>
        /// Builds the label document in a print preview window and shows it modally. The method
        /// returns only after the user closes the window.
        /// </summary>
        private void InvoicePrintInit(DataTable _dtTable) {
            string filename = string.Empty;
            var win = new PrintPreviewWindow(true) { Owner = this.Owner };
            // The system default print queue is looked up only when GMod.DrivePrintYn() allows it.
            // Otherwise the fallback printer name stays empty.
            if (GMod.DrivePrintYn()) {
                System.Printing.PrintQueue pq = new System.Printing.LocalPrintServer().DefaultPrintQueue;
                filename = pq?.FullName ?? string.Empty;
            }

            // A printer name saved in the Printer_Invoice setting takes priority. The default
            // queue name is used only when that setting is blank.
            if (J3Main.Properties.Settings.Default.Printer_Invoice == "") {
                win.m_PrintName = filename;
            }
            else {
                win.m_PrintName = J3Main.Properties.Settings.Default.Printer_Invoice;
            }
            #region allalor
            win.m_bPreviewSkip = false;
            win.m_bAllalorInvoicePrintYn = true;
            #endregion

            // The wait cursor covers only building the document. It is restored before the modal
            // preview opens.
            this.Cursor = System.Windows.Input.Cursors.Wait;
            J3Main.BaseClasses.ModGodo5.IlogenInvoicePrint(win, _dtTable);
            this.Cursor = System.Windows.Input.Cursors.Arrow;

            win.ShowDialog();
        }

        /// <summary>
        /// Sends the selected orders to the chosen carrier and gets labels back. Steps run in this
        /// order: permission check, sender data, selection snapshot, carrier keys, user
        /// confirmation, processing lock, transmit, unlock. A failure at any step before the
        /// transmit returns without changing anything.
        /// </summary>
        private void btnEdi_ilogen_Click(object sender, System.Windows.RoutedEventArgs e) {
            // Requires INPUT authority for this form and business mode. When it is missing,
            // nothing else runs.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, m_BizMode.ToString(), DbObject.AuthorityType.INPUT, false, true, true)) {
                return;
            }

            int ii;
            string msg = string.Empty;

            if (m_dtTable == null) {
                System.Windows.MessageBox.Show("검색된 주문자료가 없습니다.", J3Main.Properties.Resources.Str01055);
                return;
            }

            if (dataGrid1.SelectedItems.Count == 0) {
                System.Windows.MessageBox.Show("처리할 주문자료가 선택되지 않았습니다.", J3Main.Properties.Resources.Str01055);
                return;
            }

            DataTable copiedTable, dtOrderTable;

            if (!GetOrderTable(out dtOrderTable)) {
                return;
            }

            // Clone copies only the schema. The selected rows are copied into it one by one, so
            // the transmit works on a snapshot that does not change if the grid selection changes.
            copiedTable = m_dtTable.Clone();

            foreach (DataRowView drv in dataGrid1.SelectedItems) {
                DataRow sRow = drv.Row;
                DataRow nRow = copiedTable.NewRow();
                for (ii = 0; ii < m_dtTable.Columns.Count; ii++) {
                    nRow[m_dtTable.Columns[ii].ColumnName] = sRow[m_dtTable.Columns[ii].ColumnName];
                }
                copiedTable.Rows.Add(nRow);
            }

            if (copiedTable.Rows.Count == 0) {
                System.Windows.MessageBox.Show("[송장출력]을 처리할 자료가 선택되지 않았습니다.", J3Main.Properties.Resources.Str01055);
                return;
            }

            if (SelectedDeliveryCompany == DeliveryCompany.iLogen) {
                msg = "정말 선택한 주문자료에 한해 송장출력을 하시겠습니까?\n이미 송장번호가 있는경우에는 현재정보\n기준으로 로젠택배사로 전송됩니다.";
            }
            else if (SelectedDeliveryCompany == DeliveryCompany.CJ) {
                if (!CheckSnderInfoYn(dtOrderTable)) {
                    return;
                }

                #region cj
                // m_dtTable_CjKey is shared by all three key-based carriers. It is cleared before
                // each load, so a failed load never leaves another carrier's keys behind.
                m_dtTable_CjKey = null;
                if (!J3Main.BaseClasses.ModCjDelivery.GetCjDeliveryKeySetting(out m_dtTable_CjKey, true, -1, 0)) {
                    m_dtTable_CjKey = null;
                    return;
                }

                if (m_dtTable_CjKey == null) {
                    return;
                }
                if (m_dtTable_CjKey.Rows.Count == 0) {
                    return;
                }

                // For this carrier, a day token is also requested using custid and comp_sn from
                // the first key row. If that fails, the run stops before any confirmation is
                // shown.
                if (!J3Main.BaseClasses.ModCjDelivery.SetCj1DayTocken(m_dtTable_CjKey.Rows[0]["custid"].ToString(), m_dtTable_CjKey.Rows[0]["comp_sn"].ToString())) {
                    return;
                }
                #endregion

                msg = "정말 선택한 주문자료에 한해 송장출력을 하시겠습니까?\n이미 송장번호가 있는경우에는 현재정보\n기준으로 CJ택배사로 전송됩니다.";
            }

            else if (SelectedDeliveryCompany == DeliveryCompany.OBRORA) {
                if (!CheckSnderInfoYn(dtOrderTable)) {
                    return;
                }

                #region OBRORA
                // This branch uses its own key loader but stores the result in the same shared
                // m_dtTable_CjKey field.
                m_dtTable_CjKey = null;
                if (!J3Main.BaseClasses.ModObroraDelivery.GetObroraDeliveryKeySetting(out m_dtTable_CjKey, true, -1)) {
                    m_dtTable_CjKey = null;
                    return;
                }

                if (m_dtTable_CjKey == null) {
                    return;
                }
                if (m_dtTable_CjKey.Rows.Count == 0) {
                    return;
                }
                #endregion

                msg = "정말 선택한 주문자료에 한해 송장출력을 하시겠습니까?\n이미 송장번호가 있는경우에는 현재정보\n기준으로 롯데택배사로 전송됩니다.";
            }
            else if (SelectedDeliveryCompany == DeliveryCompany.HANJIN) {
                if (!CheckSnderInfoYn(dtOrderTable)) {
                    return;
                }

                #region Hanjin
                // This branch also checks the sender and loads keys into m_dtTable_CjKey. Unlike
                // the other carriers, the Ilogen branch skips both steps here.
                m_dtTable_CjKey = null;
                if (!J3Main.BaseClasses.ModHanjinDelivery.GetHanjinKeySetting(out m_dtTable_CjKey, true, -1)) {
                    m_dtTable_CjKey = null;
                    return;
                }

                if (m_dtTable_CjKey == null) {
                    return;
                }
                if (m_dtTable_CjKey.Rows.Count == 0) {
                    return;
                }
                #endregion

                msg = "정말 선택한 주문자료에 한해 송장출력을 하시겠습니까?\n이미 송장번호가 있는경우에는 현재정보\n기준으로 한진택배사로 전송됩니다.";
            }

            if (MsgBox.ShowYesNo(msg, "송장출력[EDI연동]", false) == System.Windows.MessageBoxResult.No) {
                return;
            }

            // With AddonZalrenex, the selected rows are marked as in process before sending and
            // unmarked afterwards, so a second run cannot pick up the same rows.
            if (GVar.ConfigDB.AddonZalrenex) {
                // Once a conflict is found, m_IsReRefreshSheet is set and every later attempt is
                // refused without another check. This method never clears the flag.
                if (m_IsReRefreshSheet || !IsValidInvoiceProcessing(copiedTable)) {
                    m_IsReRefreshSheet = true;
                    System.Windows.MessageBox.Show("[송장출력]을 처리중인 자료가 선택되었습니다.\n재조회 해주세요.");
                    return;
                }

                // The unlock call below runs only if the transmit method returns normally.
                UpdateInoviceProcessing(copiedTable, true);
            }

            if (SelectedDeliveryCompany == DeliveryCompany.iLogen) {
                Edi_Ilogen_Print(copiedTable, dtOrderTable);
            }
            else if (SelectedDeliveryCompany == DeliveryCompany.CJ) {
                #region cj
                Edi_Cj_Print(copiedTable, dtOrderTable);
                #endregion
            }
            else if (SelectedDeliveryCompany == DeliveryCompany.OBRORA) {
                #region obrora
                Edi_Obrora_Print(copiedTable, dtOrderTable);
                #endregion
            }
            else if (SelectedDeliveryCompany == DeliveryCompany.HANJIN) {
                #region Hanjin
                Edi_Hanjin_Print(copiedTable, dtOrderTable);
                #endregion
            }

            if (GVar.ConfigDB.AddonZalrenex) {
                UpdateInoviceProcessing(copiedTable, false);
            }
        }

        /// <summary>
        /// Checks the sender data in the first row of the office table. It shows a message and
        /// returns false at the first problem. The table must have at least one row, which
        /// GetOrderTable guarantees when it returns true.
        /// </summary>
        internal static bool CheckSnderInfoYn(DataTable _dtTable) {
            string[] arrtel;
            // Rows[0] throws on an empty table, so callers must pass a table that has passed
            // GetOrderTable.
            DataRow dr = _dtTable.Rows[0];
            string compname = dr["comp_name"].ToString();
            string telno1 = dr["telno1"].ToString();
            string hpno = dr["hpno"].ToString();
            string zipcode = dr["zipcode"].ToString();
            string addr_m = dr["addr_m"].ToString();
            string addr_d = dr["addr_d"].ToString();

            if (compname == "") {
                System.Windows.MessageBox.Show("송화인명은 필수입니다.\n사업장 정보를 확인하여 주십시오.", "확인");
                return false;
            }
            // At least one of the landline or mobile number is required. Each one that is filled
            // in must still pass its own format check below.
            if (telno1 == "" && hpno == "") {
                System.Windows.MessageBox.Show("송화인 전화번호 또는 핸드폰번호는 필수입니다.\n사업장 정보를 확인하여 주십시오.", "확인");
                return false;
            }

            // A number is valid only if splitting on '-' gives at least three parts. For example,
            // "02-123-4567" passes, while "021234567" (one part) fails.
            if (telno1 != "") {
                arrtel = new string[3];
                arrtel = telno1.Split('-');
                if (arrtel.Length < 3) {
                    System.Windows.MessageBox.Show("송화인 전화번호 형식이 잘못되었습니다.\n사업장 정보를 확인하여 주십시오.", "확인");
                    return false;
                }
            }
            if (hpno != "") {
                arrtel = new string[3];
                arrtel = hpno.Split('-');
                if (arrtel.Length < 3) {
                    System.Windows.MessageBox.Show("송화인 핸드폰 형식이 잘못되었습니다.\n사업장 정보를 확인하여 주십시오.", "확인");
                    return false;
                }
            }
            if (zipcode == "") {
                System.Windows.MessageBox.Show("송화인 우편번호는 필수입니다.\n사업장 정보를 확인하여 주십시오.", "확인");
                return false;
            }
            if (addr_m == "") {
                System.Windows.MessageBox.Show("송화인 기본주소는 필수입니다.\n사업장 정보를 확인하여 주십시오.", "확인");
                return false;
            }
            // A blank detail address is rejected except under AddonZalrenex, where the base
            // address alone is enough.
            if (addr_d == "") {
                if (!GVar.ConfigDB.AddonZalrenex) {
                    System.Windows.MessageBox.Show("송화인 상세주소는 필수입니다.\n사업장 정보를 확인하여 주십시오.", "확인");
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Loads the sender's name, address and phone numbers from offices, for the logged-in
        /// user's office. It returns false with a message when the query fails or finds no row.
        /// When it returns true, _dtTable holds at least one row.
        /// </summary>
        private bool GetOrderTable(out DataTable _dtTable) {
            _dtTable = null;
            bool bSucceed = true;
            string sql = string.Empty;

            sql = string.Empty;
            sql = "SELECT a.comp_name, a.zipcode, a.addr_m, a.addr_d, a.telno1, a.telno2, a.hpno";
            sql = sql + " FROM offices AS a";
            sql = sql + " WHERE";
            // OfficeCode is added unquoted, so the match is on a numeric code.
            sql = sql + " a.code = " + GVar.LoginUser.OfficeCode;
            _dtTable = GVar.Db.GetDataTable(sql, true, false);

            if (_dtTable == null) {
                System.Windows.MessageBox.Show("해당 사업장의 송하인정보를 가져오지 못하였습니다.\n확인 후 다시 시도하여 주십시오.", "확인");
                return false;
            }
            if (_dtTable.Rows.Count == 0) {
                System.Windows.MessageBox.Show("해당 사업장의 송하인정보를 가져오지 못하였습니다.\n확인 후 다시 시도하여 주십시오.", "확인");
                return false;
            }

            // bSucceed is never changed, so any path that reaches here returns true.
            return bSucceed;
        }

        /// <summary>
        /// Ilogen transmit. It builds the label rows, then for each one gets a slip number, assigns
        /// the daily sequence, sends the order, and saves the result. It reports success counts and
        /// may auto-print the rows that succeeded.
        /// </summary>
        private void Edi_Ilogen_Print(DataTable _dtTable, DataTable _dtOrderTable) {
            // This code becomes the fallback carrier company code in UpdateGodo5_Order when the
            // storefront order has no code of its own.
            m_sInvoiceCompanySno = "10";

            string resultMsg = string.Empty;
            int ii;
            DataTable dtTable;
            string errMsg = string.Empty;
            string takedate, datestr;
            datestr = string.Empty;
            takedate = string.Empty;
            // The stored intake date and the current date, both formatted yyyy-MM-dd, decide
            // whether the daily sequence continues or starts again at 1.
            datestr = GVar.ConfigDB.GetValue("송장접수일자", "");
            takedate = DateTime.Now.ToString("yyyy-MM-dd");
            // Errors collect in m_dtTable_Err for this run only. They are shown at the end when
            // any row fails.
            m_dtTable_Err.Clear();
            double max, pos;

            WaitDialog wind = new WaitDialog(this.Owner, "송장출력자료 생성중...");
            // ilogen_DeliveryTrans_Ord_Total turns the order snapshot and sender data into one
            // label row per shipment in dtTable. The wait dialog is shown only while that happens.
            bool bSucceed = J3Main.BaseClasses.ModGodo5.ilogen_DeliveryTrans_Ord_Total(_dtTable, _dtOrderTable, out dtTable, false);
            wind.Close();
            if (bSucceed) {
                if (dtTable != null) {
                    // The print list is rebuilt from scratch, so an auto-print after this run
                    // covers only the invoices sent successfully now.
                    m_sPrintinvoice = string.Empty;
                    max = double.Parse(dtTable.Rows.Count.ToString());
                    pos = 0;

                    ProgressDialog dialog = new ProgressDialog();
                    dialog.Show(this.Owner, "송장출력[EDI연동]중...", max);

                    for (ii = 0; ii < dtTable.Rows.Count; ii++) {
                        DataRow dr = dtTable.Rows[ii];

                        #region make slip no
                        // A blank invoice first tries GetSlipNo(true), then GetSlipNo(false). Rows
                        // that already have a number keep it and are sent again with the current
                        // data.
                        if (dr["invoice"].ToString() == "") {
                            dr["invoice"] = J3Main.BaseClasses.ModIlogen.GetSlipNo(true);
                        }
                        if (dr["invoice"].ToString() == "") {
                            dr["invoice"] = J3Main.BaseClasses.ModIlogen.GetSlipNo(false);
                        }

                        // If no number can be obtained, the whole loop stops. Rows already
                        // processed stay saved, and no summary or auto-print happens.
                        if (dr["invoice"].ToString() == "") {
                            System.Windows.MessageBox.Show("로젠택배사로 부터 송장번호를 부여받지 못하였습니다\n\n확인 후 다시 시도하여 주십시오.", "확인");
                            dialog.Close();
                            return;
                        }

                        int sSeq;
                        // On the same day, the row gets the stored counter plus one. For example,
                        // a counter of 7 gives takesn 8, and the counter is saved as 8 only after
                        // a successful send.
                        if (datestr == takedate) {
                            sSeq = int.Parse(GVar.ConfigDB.GetValue("송장NO", "0"));
                            sSeq = sSeq + 1;
                        }
                        else {
                            // On a new day, the date and counter are reset in the config and this
                            // row gets 1. datestr is updated, so the next row continues with 2.
                            GVar.ConfigDB.SetValue("송장접수일자", takedate);
                            GVar.ConfigDB.SetValue("송장NO", "0");
                            datestr = takedate;
                            sSeq = 1;
                        }
                        #endregion make slip no
                        // AcceptChanges is called before the send, so the row's pending-change
                        // state is cleared.
                        dr["takesn"] = sSeq;
                        dr.AcceptChanges();

                        errMsg = string.Empty;
                        // A failed send leaves the stored counter unchanged, so the next row
                        // reuses the same sequence number.
                        if (J3Main.BaseClasses.ModIlogen.W_PHP_Tx_Order_Save(dr, out errMsg)) {
                            #region 송장번호 있는 자료 재출력을 위함
                            if (m_sPrintinvoice == "") {
                                m_sPrintinvoice = "'" + dr["invoice"].ToString().Replace("'", "''") + "'";
                            }
                            else {
                                m_sPrintinvoice = m_sPrintinvoice + ", '" + dr["invoice"].ToString().Replace("'", "''") + "'";
                            }
                            #endregion

                            // The counter is saved after every success, so an interrupted run
                            // continues from the last number that was sent.
                            GVar.ConfigDB.SetValue("송장NO", dr["takesn"].ToString());
                            // useyn = 2 is the value IlogenInvoicePrint filters on. It must be set
                            // before Edi_Ilogen_After saves the row to ilogen_invoice.
                            dr["useyn"] = 2;
                            dr.AcceptChanges();

                            // Saves the label row and writes the invoice number back to the order
                            // tables and the storefront order.
                            Edi_Ilogen_After(dr);
                            pos = pos + 1;
                        }
                        else {
                            // The failed row's order number and message are logged, and its
                            // invoice number is passed to IlogenInvoiceTable.BackInvoice.
                            SetErrDataTable(dr, errMsg);
                            IlogenInvoiceTable.BackInvoice(dr["invoice"].ToString());
                        }
                    }

                    dialog.Close();

                    // pos counts successes. If every row succeeded, a short floating message is
                    // shown. Otherwise the error dialog lists the failures with a summary such as
                    // "10 of 7".
                    if (max == pos) {
                        FloatMsg.Show("※ 처리대상 " + max.ToString() + "건 중 " + pos.ToString() + "건 성공", this, false, 1000);
                        this.dataGrid1.Focus();
                    }
                    else {
                        resultMsg = "※ 처리대상 " + max.ToString() + "건 중 " + pos.ToString() + "건 성공";
                        ShowErrDataTable(resultMsg);
                    }

                    // Auto-print runs only when the option is on and at least one row succeeded.
                    // It prints from the m_sPrintinvoice list built in the loop above.
                    if (pos > 0) {
                        if (m_bAutoInvoicePrint) {
                            IlogenInvoicePrint();
                        }
                    }
                }
            }
            else {
                System.Windows.MessageBox.Show("송장출력정보가 생성되지 않았습니다.\n확인 후 다시 시도하여 주십시오.", "확인");
            }
        }

        /// <summary>
        /// Saves one sent label row and spreads its invoice number to the order detail and master
        /// tables, the grid, and the storefront.
        /// </summary>
        private void Edi_Ilogen_After(DataRow _nRow) {
            string sql = string.Empty;

            IlogenInvoiceTable invoiceTable = new IlogenInvoiceTable(GVar.Db);
            // Inserts into ilogen_invoice when no row has this invoice number yet. Otherwise it
            // updates the existing row, so a resend replaces the earlier data.
            if (GVar.Db.GetRowCount("ilogen_invoice", "invoice = '" + _nRow["invoice"].ToString().Replace("'", "''") + "'", false) == 0) {
                invoiceTable.InsertRow(_nRow, true);
            }
            else {
                invoiceTable.UpdateRow(_nRow, true);
            }

            // In Godo5 sale mode, the storefront keys are reloaded from this row's own key code.
            // This overwrites the shared key fields before UpdateGodo5_Order uses them.
            if (GVar.ConfigDB.AddonGodo5) {
                if (m_BizMode == BizMode.SALE) {
                    SetApiCodeSetting_Each(_nRow);
                }
            }

            // detail_sno_temp lists the detail sequences of this shipment, separated by
            // semicolons. For example, "3;5" updates seq 3 and seq 5 of order orderNo.
            string[] arrSeq = _nRow["detail_sno_temp"].ToString().Split(';');
            if (arrSeq.Length != 0) {
                for (int ii = 0; ii < arrSeq.Length; ii++) {
                    sql = string.Empty;
                    sql = sql + "midx = " + _nRow["orderNo"].ToString();
                    sql = sql + " AND seq = " + arrSeq[ii].ToString();
                    DataRow[] arrRow = m_dtTable.Select(sql);
                    // A sequence is updated only when exactly one grid row has that midx and seq.
                    // Missing or duplicate matches are skipped.
                    if (arrRow.Length == 1) {
                        #region update Table
                        sql = "UPDATE " + m_TableName_D + " SET";
                        sql = sql + " invoiceno_det_moto = '" + _nRow["invoice"].ToString().Replace("'", "''") + "'";

                        #region allalor
                        // With AddonAllalor, the logged-in user's name is also stored in
                        // printname_allalor.
                        if (GVar.ConfigDB.AddonAllalor) {
                            sql = sql + " , printname_allalor = '" + GVar.LoginUser.UserName.Replace("'", "''") + "'";
                        }
                        #endregion
                        sql = sql + " WHERE";
                        sql = sql + " midx = " + arrRow[0]["midx"].ToString();
                        sql = sql + " AND seq = " + arrRow[0]["seq"].ToString();
                        // The master row and the storefront are updated only when the detail
                        // UPDATE actually changed a row. After that, the grid row is updated in
                        // memory to match.
                        if (GVar.Db.ExecuteNonQuery(sql) > 0) {
                            arrRow[0]["invoiceno_det_moto"] = _nRow["invoice"].ToString();
                            arrRow[0].AcceptChanges();

                            // The master order gets the same tracking number and ordstate = 1. The
                            // statement runs in silent mode.
                            sql = "UPDATE " + m_TableName_M + " SET";
                            sql = sql + " tracking_number = '" + _nRow["invoice"].ToString().Replace("'", "''") + "'";
                            sql = sql + " , ordstate = 1";
                            sql = sql + " WHERE";
                            sql = sql + " midx = " + arrRow[0]["midx"].ToString();
                            GVar.Db.ExecuteNonQuerySilent(sql);

                            // The storefront sync uses type 0 here, which picks status g1 in
                            // UpdateGodo5_Order when no other rule applies.
                            if (GVar.ConfigDB.AddonGodo5) {
                                UpdateGodoAndCafe_Order(arrRow[0], 0);
                            }

                            #region allalor
                            // The Cafe24 status change runs only when both the AddonAllalor and
                            // AddonCafe24 addons are on, and it is passed type 1.
                            if (GVar.ConfigDB.AddonAllalor && GVar.ConfigDB.AddonCafe24) {
                                UpdateCafe24_Order(arrRow[0], 1);
                            }
                            #endregion
                        }
                        #endregion
                    }
                }
            }
        }

        /// <summary>
        /// Forwards to UpdateGodo5_Order with the same row and type.
        /// </summary>
        private void UpdateGodoAndCafe_Order(DataRow _nRow, int _iType = 0) {
            UpdateGodo5_Order(_nRow, _iType);
        }

        /// <summary>
        /// Sends the invoice number and a new status for one order line to the Godo5 storefront. It
        /// needs partner keys and both the master and detail order numbers, and returns quietly if
        /// any is missing.
        /// </summary>
        private void UpdateGodo5_Order(DataRow _nRow, int _iType = 0) {
            if (m_sPartner_key == "") {
                return;
            }
            DataTable orderTable = null;
            string msg = string.Empty;
            string resultCode = string.Empty;
            string orderstatus = string.Empty;

            string orderno = _nRow["godo5_orderno_mast"].ToString();
            string orderno_det = _nRow["godo5_orderno_det"].ToString();
            string invoiceNo = _nRow["invoiceno_det_moto"].ToString();
            if (orderno == "") {
                return;
            }
            if (orderno_det == "") {
                return;
            }

            // Fetches the remote order detail by master order number. Nothing is sent when the
            // fetch returns null or no rows.
            orderTable = J3Main.BaseClasses.ModGodo5.GodoOrderSearchDetail(m_sPartner_key, m_sApi_key, orderno, "", "", "", "", "", "", "", false);
            if (orderTable == null) {
                return;
            }
            if (orderTable.Rows.Count == 0) {
                return;
            }

            // The remote line must match both orderNo and detail_sno exactly once. Zero matches or
            // several matches skip the update.
            string filter = string.Empty;
            filter = string.Empty;
            filter = filter + "orderNo = '" + orderno + "'";
            filter = filter + " AND detail_sno = '" + orderno_det + "'";

            DataRow[] selRow = orderTable.Select(filter);
            if (selRow.Length == 1) {
                orderstatus = string.Empty;
                resultCode = string.Empty;
                resultCode = selRow[0]["detail_invoiceCompanySno"].ToString();
                orderstatus = selRow[0]["detail_orderStatusCode"].ToString();
                // An empty or "0" company code on the remote line is replaced by
                // m_sInvoiceCompanySno, which Edi_Ilogen_Print sets to "10".
                if (resultCode == "" || resultCode == "0") {
                    resultCode = m_sInvoiceCompanySno;
                }

                // A line already at d1, d2 or s1 keeps its status. Otherwise AddonAllalor forces
                // d1, type 0 gives g1, and any other type gives d1. For example, a line with
                // another code, no AddonAllalor and type 0 is sent as g1.
                if (orderstatus == "d1" || orderstatus == "d2" || orderstatus == "s1") {
                    orderstatus = selRow[0]["detail_orderStatusCode"].ToString();
                }
                else if (GVar.ConfigDB.AddonAllalor) {
                    orderstatus = "d1";
                }
                else if (_iType == 0) {
                    orderstatus = "g1";
                }
                else {
                    orderstatus = "d1";
                }

                // The result message in msg is not checked here.
                J3Main.BaseClasses.ModGodo5.GodoOrderUpdate(m_sPartner_key, m_sApi_key, out msg, orderstatus, orderno, orderno_det, resultCode, invoiceNo, false);
            }
        }

        /// <summary>
        /// Passes the row and type to the shared ModCafe24 instance, along with the global
        /// database.
        /// </summary>
        private void UpdateCafe24_Order(DataRow _nRow, int _iType = 0) {
            J3Main.BaseClasses.ModCafe24.Instance.Cafe24StatusChange(GVar.Db, _nRow, _iType);
        }
        
        /// <summary>
        /// Loads storefront keys from godo5_key for the key chosen in cmbGodo5_Key. The keys are
        /// cleared and the office defaults to the user's office first, so an empty choice or a
        /// missing row leaves blank keys.
        /// </summary>
        private void SetApiCodeSetting() {
            string sql = string.Empty;
            DataTable dt = null;

            m_sPartner_key = string.Empty;
            m_sApi_key = string.Empty;
            m_iOcode = GVar.LoginUser.OfficeCode;

            // With no selection the method returns here, so the null branch in the query below
            // never runs.
            if (cmbGodo5_Key.SelectedValue == null) {
                return;
            }

            sql = "SELECT a.partner_key, a.api_key, a.ocode  FROM godo5_key AS a";
            sql = sql + " WHERE";
            if (cmbGodo5_Key.SelectedValue == null) {
                sql = sql + " a.code = -1";
            }
            else {
                sql = sql + " a.code = " + cmbGodo5_Key.SelectedValue?.ToString();
            }
            dt = GVar.Db.GetDataTable(sql, true, false);
            if (dt == null) {
                return;
            }
            if (dt.Rows.Count == 0) {
                return;
            }

            m_sPartner_key = dt.Rows[0]["partner_key"].ToString();
            m_sApi_key = dt.Rows[0]["api_key"].ToString();
            // int.Parse throws if ocode is stored as non-integer text.
            m_iOcode = int.Parse(dt.Rows[0]["ocode"].ToString());
        }

        /// <summary>
        /// Same as SetApiCodeSetting, but the key code comes from the row's godo5_key_c. A blank
        /// code leaves the keys empty, which makes UpdateGodo5_Order return without sending.
        /// </summary>
        private void SetApiCodeSetting_Each(DataRow _nRow) {
            string sql = string.Empty;
            DataTable dt = null;

            m_sPartner_key = string.Empty;
            m_sApi_key = string.Empty;
            m_iOcode = GVar.LoginUser.OfficeCode;

            if (_nRow["godo5_key_c"].ToString() == "") {
                dt = null;
            }
            else {
                sql = "SELECT a.partner_key, a.api_key, a.ocode  FROM godo5_key AS a";
                sql = sql + " WHERE";
                sql = sql + " a.code = " + _nRow["godo5_key_c"].ToString();
                dt = GVar.Db.GetDataTable(sql, true, false);
            }
            if (dt == null) {
                return;
            }
            if (dt.Rows.Count == 0) {
                return;
            }

            m_sPartner_key = dt.Rows[0]["partner_key"].ToString();
            m_sApi_key = dt.Rows[0]["api_key"].ToString();
            m_iOcode = int.Parse(dt.Rows[0]["ocode"].ToString());
        }

        /// <summary>
        /// Logs one failure in m_dtTable_Err, taking midx from the row's orderNo. The error table
        /// must have midx and msg columns.
        /// </summary>
        private void SetErrDataTable(DataRow _nRow, string _sMsg) {
            DataRow dr = m_dtTable_Err.NewRow();
            dr["midx"] = _nRow["orderNo"].ToString();
            dr["msg"] = _sMsg;

            m_dtTable_Err.Rows.Add(dr);
        }

        /// <summary>
        /// Shows the collected failures and the summary text in a modal dialog. The dialog is
        /// opened in mode 3 and shares m_dtTable_Err rather than a copy.
        /// </summary>
        private void ShowErrDataTable(string _sMsg) {
            SLinkerErrDialog dlg = new SLinkerErrDialog(3) { m_dtTable = m_dtTable_Err, m_TotalMsg = _sMsg, Owner = this.Owner };
            dlg.ShowDialog();
        }

        /// <summary>
        /// Only the Enter key starts the invoice search. Other keys pass through.
        /// </summary>
        private void txtSearchInvoice_KeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
            if (e.Key == System.Windows.Input.Key.Return) {
                SearchInvoiceAfter();
            }
        }

        /// <summary>
        /// Finds the order that has the typed invoice number and reloads the grid for that order.
        /// Empty input does nothing.
        /// </summary>
        private void SearchInvoiceBackUp() {
            string sql = string.Empty;
            string midx = string.Empty;
            if (txtSearchInvoice.Text.ToString() != string.Empty) {
                sql = string.Empty;
                sql = sql + "SELECT a.midx FROM " + m_TableName_D + " AS a";
                sql = sql + " WHERE";
                sql = sql + " a.invoiceno_det_moto = '" + txtSearchInvoice.Text.ToString().Replace("'", "''") + "'";
                sql = sql + " GROUP BY a.midx";
                // GROUP BY midx gives one row per order. ExecuteScalar takes the first row, so
                // only one order is loaded even if the number appears on several orders.
                midx = GVar.Db.ExecuteScalar(sql, false);

                // An empty result means no order has this number, and the grid is left as it was.
                if (midx != "") {
                    RefreshSheet(false, true, midx);
                    // When rows are loaded, focus moves to a cleared product search box. When the
                    // grid table is null, the invoice box is cleared for the next input. A
                    // non-null table with zero rows changes nothing.
                    if (m_dtTable != null) {
                        if (m_dtTable.Rows.Count > 0) {
                            txtSearchProd.Text = string.Empty;
                            txtSearchProd.Focus();
                        }
                    }
                    else {
                        txtSearchInvoice.Text = string.Empty;
                        txtSearchInvoice.Focus();
                    }
                }
            }
        }
        #endregion

    }
}

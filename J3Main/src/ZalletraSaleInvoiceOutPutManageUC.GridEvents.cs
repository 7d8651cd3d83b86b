/*
 * Manages the invoice-output grid's events: it checks the business mode and authorization when the
 * screen opens, and it opens sale or address screens on double-click. When the add-on setting is
 * on, it validates cell edits, copies them to sibling rows and writes them to
 * zalletra_box_space_sale_m. Every edit path goes through the same steps:
 * dataview_CellValueChanged rejects edits to invoices already found in the EDI table
 * (GetInvoiceEdiYn), commits the row, and then ChangeFrtAndBox updates matching rows in m_dtTable
 * and saves the field by midx. m_dtTable is the grid's backing table and is shared by all these
 * handlers. Raw values are escaped with ToSqlText before they are placed in SQL.
 */
using DevExpress.Xpf.Printing;
using J3Main.DbObject;
using J3Main.Properties;
using MjLib;
using MjLib.DB;
using MjWpfForms;
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace J3Main
{
    /// <summary>
    /// ZalletraSaleInvoiceOutPutManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ZalletraSaleInvoiceOutPutManageUC : MdiChildCommon
    {
        /// <summary>
        /// Adds a print_datetime column to m_dtTable and fills it from cj_invoice for each invoice
        /// number present in the grid. DataColumnCollection.Add throws if a column with that name
        /// already exists, so this must run once for each loaded table.
        /// </summary>
        private void AddPrintDateTimeCol()
        {
            string sSql = string.Empty;
            string sInvoiceNo = string.Empty;
            // The column has no default value, so rows whose invoice is not found in cj_invoice
            // keep DBNull.
            DataColumn col = new DataColumn("print_datetime", typeof(DateTime));
            m_dtTable.Columns.Add(col);
            // Grouping yields each distinct invoice number once, so the IN list has no duplicates
            // even when several grid rows share an invoice.
            var Volumes = m_dtTable.AsEnumerable().GroupBy(row => row.Field<string>("invoiceno_det_moto"));

            foreach (var v in Volumes)
            {
                // Blank invoice numbers are skipped. For keys "A1", "", "B2" the loop builds
                // "'A1', 'B2'".
                if (v.Key.ToString() != "")
                {
                    if (sInvoiceNo == "")
                    {
                        sInvoiceNo = "'" + ToSqlText(v.Key.ToString()) + "'";
                    }
                    else
                    {
                        sInvoiceNo += ", '" + ToSqlText(v.Key.ToString()) + "'";
                    }
                }
            }

            // If every row has a blank invoice number, no query runs and the new column stays
            // empty.
            if (sInvoiceNo != "")
            {
                DataTable dt = null;

                sSql = "SELECT a.invc_no, a.print_datetime FROM cj_invoice AS a";
                sSql = sSql + " WHERE";
                sSql = sSql + " a.invc_no IN (" + sInvoiceNo + ")";

                dt = GVar.Db.GetDataTable(sSql, true, false);

                // A null table or an empty result leaves the column unfilled but still added.
                if (dt == null)
                {
                    return;
                }

                if (dt.Rows.Count == 0)
                {
                    return;
                }

                foreach (DataRow dr in dt.Rows)
                {
                    // Every grid row that carries this invoice number gets the same print time,
                    // because one invoice can span several grid rows.
                    DataRow[] dRows = m_dtTable.Select(" invoiceno_det_moto = '" + dr["invc_no"].ToString() + "'");

                    if (dRows.Length > 0)
                    {
                        for (int i = 0; i < dRows.Length; i++)
                        {
                            dRows[i]["print_datetime"] = dr["print_datetime"];
                        }
                    }
                }

                // Accepting changes marks the filled-in print times as original values, so they do
                // not appear as pending edits.
                m_dtTable.AcceptChanges();
            }
        }

        /// <summary>
        /// Toggles the grid between a locked, confirmed look and an editable one. true locks the
        /// invoice-number column, gives it the midx column's cell style and applies the VS2010
        /// theme. false unlocks it, gives it the shipprinter column's style and restores the
        /// Default theme.
        /// </summary>
        private void SetConfirmSpread(bool _bYn)
        {
            if (_bYn)
            {
                this.dataGrid1.Columns.GetColumnByFieldName("invoiceno_det_moto").AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                this.dataGrid1.Columns.GetColumnByFieldName("invoiceno_det_moto").CellStyle = this.dataGrid1.Columns.GetColumnByFieldName("midx").CellStyle;
                DevExpress.Xpf.Core.ThemeManager.SetThemeName(this.dataGrid1, "VS2010");
            }
            else
            {
                this.dataGrid1.Columns.GetColumnByFieldName("invoiceno_det_moto").AllowEditing = DevExpress.Utils.DefaultBoolean.True;
                this.dataGrid1.Columns.GetColumnByFieldName("invoiceno_det_moto").CellStyle = this.dataGrid1.Columns.GetColumnByFieldName("shipprinter").CellStyle;
                DevExpress.Xpf.Core.ThemeManager.SetThemeName(this.dataGrid1, "Default");
            }
        }

        #region Event
        /// <summary>
        /// 화면 ContentRendered Event
        /// 
        /// param : none
        /// 
        /// return : none
        /// </summary>
        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            // The screen works only in SALE mode. In any other mode it shows a message and closes
            // before the authorization check or the data load.
            if (m_BizMode != BizMode.SALE)
            {
                MessageBox.Show("매출자료만 송장출력기능을 사용 할 수 있습니다." + "\n\n" + "확인 후 다시 시도하여 주십시오.", "확인");
                this.Close();
                return;
            }

            // A failed VIEW_OR_USE authorization closes the screen before any data is loaded.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, m_BizMode.ToString(), AuthorityType.VIEW_OR_USE, false, true, true))
            {
                this.Close();
                return;
            }

            // The first load happens only after both checks pass.
            RefreshSheet(false, false, "");

            this.dtpDate.Focus();
        }

        /// <summary>
        /// DataGrid Row를 더블클릭 했을때 발생하는 Event
        /// </summary>
        private void dataGrid1_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A negative handle means no data row is focused, so there is nothing to open.
            if (dataGrid1.View.FocusedRowHandle < 0)
            {
                return;
            }

            // Double-clicks on these editable columns are ignored, so clicking into a cell to edit
            // it does not navigate away.
            if (this.dataGrid1.CurrentColumn == this.col_invoiceno_det_moto ||
                this.dataGrid1.CurrentColumn == this.col_shipcharge ||
                this.dataGrid1.CurrentColumn == this.col_invoiceno_frt_dv_cd ||
                this.dataGrid1.CurrentColumn == this.col_invoiceno_box_type_cd ||
                this.dataGrid1.CurrentColumn == this.col_ship_base_type ||
                this.dataGrid1.CurrentColumn == this.col_invoiceprinter ||
                this.dataGrid1.CurrentColumn == this.col_shipprinter)
            {
                return;
            }

            // Only the left button acts. Other buttons fall through to nothing.
            if (e.ChangedButton != MouseButton.Left)
            {
                return;
            }

            // 매출 입력화면 가기
            DataRowView rowView = this.dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView;
            
            if (rowView == null)
            {
                return;
            }

            // Rows without a linked sale (midx_sale empty) have no sale screen to open, so nothing
            // happens.
            if (rowView["midx_sale"].ToString() == string.Empty)
            {
                return;
            }

            // Double-clicking one of the three address columns opens the address editor instead of
            // the sale screen. The branch always returns, so it never reaches the sale navigation
            // below.
            if (this.dataGrid1.CurrentColumn == this.col_consignee_address || this.dataGrid1.CurrentColumn == this.col_consignee_hpno || this.dataGrid1.CurrentColumn == this.col_consignee_telno)
            {
                // Once an invoice number is assigned, the address is treated as sent and can't be
                // edited.
                if (rowView["invoiceno_det_moto"].ToString() != string.Empty)
                {
                    MessageBox.Show("이미 EDI전송한 송장번호입니다.\n\nEDI전송된 송장자료는 [주소] 수정이 불가합니다.", "확인");
                    return;
                }

                // Address editing requires the customer's deliverysaleyn flag. The cast assumes
                // the column holds a non-null bool.
                if (!(bool)rowView["deliverysaleyn"])
                {
                    MessageBox.Show("해당거래처의 설정 값 중\n\n { [매출]송장출력시 [매출자료] 배송지 사용 } \n\n해당 설정값이 체크되어 있지 않습니다\n해당설정 값 변경 후 [주소] 수정이 가능합니다.", "확인");
                    return;
                }

                // The dialog gets the row's midx and SaveWindowHandler as its callback, so saved
                // changes come back to this screen through that handler.
                ZalletraInvoiceAddressChangeWindow wnd = new ZalletraInvoiceAddressChangeWindow();
                wnd.Owner = this.Owner;

                wnd.Midx = rowView["midx"].ToString();
                wnd.CallerHandler = new SaveWindowDelegate(SaveWindowHandler);

                bool? isOk = wnd.ShowDialog();

                if (isOk.HasValue && isOk.Value == false)
                {
                    return;
                }

                return;
            }

            string sTagName = string.Empty;

            // The tag name selects which SaleSaveUC panel to look for in the main window. An
            // already open panel is reused, not duplicated.
            if (m_BizMode == BizMode.BUY)
            {
                sTagName = "SaleSaveUC_BUY";
            }
            else if (m_BizMode == BizMode.SALE)
            {
                sTagName = "SaleSaveUC_SALE";
            }

            MdiChildCommon pnlSale = null;
            pnlSale = ((MainWindow)App.Current.MainWindow).GetPanelByTagName(sTagName, true) as SaleSaveUC;

            // If the panel isn't open, a new one is created for this sale. Otherwise the open
            // panel reloads with this row's midx_sale. int.Parse requires midx_sale to be numeric.
            if (pnlSale == null)
            {
                pnlSale = new SaleSaveUC(this.m_BizMode, int.Parse(rowView["midx_sale"].ToString()));
                ((MainWindow)App.Current.MainWindow).MdiChildShow(pnlSale);
            }
            else
            {
                ((SaleSaveUC)pnlSale).RefreshDataTable(int.Parse(rowView["midx_sale"].ToString()), -1);
            }
        }

        /// <summary>
        /// Runs after a grid cell edit. It rejects an unchanged value, and with the add-on setting
        /// off it keeps the edit only in the grid. For the seven invoice/shipping columns it blocks
        /// edits to EDI-sent invoices by writing the old value back, asks for confirmation on
        /// shipping charges, and then passes the change to ChangeFrtAndBox. bSaveYn becomes true
        /// only for those seven columns once their checks pass. bIslandCalYn becomes true only when
        /// a shipping charge is confirmed for a remote-area zip code.
        /// </summary>
        private void dataview_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            bool bSaveYn = false;
            bool bIslandCalYn = false;

            var v = e.Value;
            // The reference check catches identical objects and Equals catches equal boxed values,
            // so re-entering the same value does nothing.
            if ((e.OldValue == v) || (e.OldValue.Equals(v)))
            {
                return;
            }

            // Without the AddonZalletra563Yn setting, edits remain only in the grid and are never
            // written to the database.
            if (!GVar.ConfigDB.AddonZalletra563Yn)
            {
                return;
            }

            // rowView is obtained but not used below. All reads and writes go through dRow, the
            // DataRow behind the edited grid row.
            DataRowView rowView = (DataRowView)this.dataGrid1.GetRow(e.RowHandle);
            DataRow dRow = ((DataRowView)e.Row).Row;

            // For the invoice-number column, the EDI check uses the old number, because that is
            // the one that may already have been sent.
            if (e.Column.FieldName == "invoiceno_det_moto")
            {
                if (e.OldValue.ToString() != "")
                {
                    // Every rejection writes e.OldValue straight back into the DataRow and
                    // returns, so nothing is committed or propagated.
                    if (GetInvoiceEdiYn(e.OldValue.ToString()))
                    {
                        MessageBox.Show("이미 EDI전송한 송장번호입니다.\n\nEDI전송된 송장자료는 수정이 불가 합니다.", "확인");
                        dRow[e.Column.FieldName] = e.OldValue;
                        return;
                    }
                }

                bSaveYn = true;
            }
            else if (e.Column.FieldName == "shipcharge")
            {
                // For the other columns, the row's current invoice number decides whether the row
                // is locked.
                if (dRow["invoiceno_det_moto"].ToString() != "")
                {
                    if (GetInvoiceEdiYn(dRow["invoiceno_det_moto"].ToString()))
                    {
                        MessageBox.Show("이미 EDI전송한 송장번호입니다.\n\nEDI전송된 송장자료는 수정이 불가 합니다.", "확인");
                        dRow[e.Column.FieldName] = e.OldValue;
                        return;
                    }
                }

                // Only delivery type index 1 checks remote-area status. Index 0 and any other
                // index get the plain confirmation prompt.
                if (cmbDeliveryType.SelectedIndex == 1)
                {
                    // A remote-area zip code sets bIslandCalYn. ChangeFrtAndBox then treats the
                    // entered value as the base charge and doubles it for the displayed
                    // shipcharge.
                    if (GetIslandYn(dRow["consignee_zipcode"].ToString()) == true)
                    {
                        if (MessageBox.Show("자동계산된 [배송비] 입니다." + "\n\n" + "도서산간 지역은 해당배송비에 자동으로" + "\n\n" + "추가도서산간비용이 포함되어 표시됩니다." + "\n\n" + "그래도, 수정하시겠습니까?", Properties.Resources.Str06035, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                        {
                            dRow[e.Column.FieldName] = e.OldValue;
                            return;
                        }

                        bIslandCalYn = true;
                    }
                    else
                    {
                        if (MessageBox.Show("자동계산된 [배송비] 입니다." + "\n\n" + "그래도, 수정하시겠습니까?", Properties.Resources.Str06035, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                        {
                            dRow[e.Column.FieldName] = e.OldValue;
                            return;
                        }
                    }
                }
                else
                {
                    if (MessageBox.Show("자동계산된 [배송비] 입니다." + "\n\n" + "그래도, 수정하시겠습니까?", Properties.Resources.Str06035, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                    {
                        dRow[e.Column.FieldName] = e.OldValue;
                        return;
                    }
                }

                bSaveYn = true;
            }
            else if (e.Column.FieldName == "invoiceno_frt_dv_cd")
            {
                // The four checks below repeat the same EDI lock for freight code, box type, base
                // shipping type and the two printer columns. Apart from the lock, none of these
                // columns is validated before it is saved.
                if (dRow["invoiceno_det_moto"].ToString() != "")
                {
                    if (GetInvoiceEdiYn(dRow["invoiceno_det_moto"].ToString()))
                    {
                        MessageBox.Show("이미 EDI전송한 송장번호입니다.\n\nEDI전송된 송장자료는 수정이 불가 합니다.", "확인");
                        dRow[e.Column.FieldName] = e.OldValue;
                        return;
                    }
                }

                bSaveYn = true;
            }
            else if (e.Column.FieldName == "invoiceno_box_type_cd")
            {
                if (dRow["invoiceno_det_moto"].ToString() != "")
                {
                    if (GetInvoiceEdiYn(dRow["invoiceno_det_moto"].ToString()))
                    {
                        MessageBox.Show("이미 EDI전송한 송장번호입니다.\n\nEDI전송된 송장자료는 수정이 불가 합니다.", "확인");
                        dRow[e.Column.FieldName] = e.OldValue;
                        return;
                    }
                }

                bSaveYn = true;
            }
            else if (e.Column.FieldName == "ship_base_type")
            {
                if (dRow["invoiceno_det_moto"].ToString() != "")
                {
                    if (GetInvoiceEdiYn(dRow["invoiceno_det_moto"].ToString()))
                    {
                        MessageBox.Show("이미 EDI전송한 송장번호입니다.\n\nEDI전송된 송장자료는 수정이 불가 합니다.", "확인");
                        dRow[e.Column.FieldName] = e.OldValue;
                        return;
                    }
                }

                bSaveYn = true;
            }
            else if (e.Column.FieldName == "invoiceprinter")
            {
                if (dRow["invoiceno_det_moto"].ToString() != "")
                {
                    if (GetInvoiceEdiYn(dRow["invoiceno_det_moto"].ToString()))
                    {
                        MessageBox.Show("이미 EDI전송한 송장번호입니다.\n\nEDI전송된 송장자료는 수정이 불가 합니다.", "확인");
                        dRow[e.Column.FieldName] = e.OldValue;
                        return;
                    }
                }

                bSaveYn = true;
            }
            else if (e.Column.FieldName == "shipprinter")
            {
                if (dRow["invoiceno_det_moto"].ToString() != "")
                {
                    if (GetInvoiceEdiYn(dRow["invoiceno_det_moto"].ToString()))
                    {
                        MessageBox.Show("이미 EDI전송한 송장번호입니다.\n\nEDI전송된 송장자료는 수정이 불가 합니다.", "확인");
                        dRow[e.Column.FieldName] = e.OldValue;
                        return;
                    }
                }

                bSaveYn = true;
            }

            // If the row is still Unchanged but holds a Proposed version, it is in edit mode.
            // EndEdit turns the proposed value into the current value before the row is accepted.
            if (dRow.RowState == DataRowState.Unchanged
                           && dRow.HasVersion(DataRowVersion.Proposed))
                dRow.EndEdit();

            // Accepting here makes the new value the row's original, so the grid does not show it
            // as a pending edit. Edits to columns outside the list below stop here and are never
            // saved.
            dRow.AcceptChanges();

            // Only these seven columns are propagated and saved. bSaveYn is true for each of them
            // once it reaches this point.
            if (e.Column.FieldName == "invoiceno_det_moto" ||
                e.Column.FieldName == "shipcharge" ||
                e.Column.FieldName == "invoiceno_frt_dv_cd" ||
                e.Column.FieldName == "invoiceno_box_type_cd" ||
                e.Column.FieldName == "ship_base_type" ||
                e.Column.FieldName == "invoiceprinter" ||
                e.Column.FieldName == "shipprinter")
            {
                ChangeFrtAndBox(dRow, e.Column.FieldName, bSaveYn, bIslandCalYn);
            }
        }

        /// <summary>
        /// Reports whether an invoice number already exists in the carrier's EDI table for the
        /// selected delivery type. Index 0 queries cj_invoice and index 1 queries kdexp_invoice. A
        /// count above zero returns true.
        /// </summary>
        private bool GetInvoiceEdiYn(string _sInvoice)
        {
            string sSql = string.Empty;
            #region SQL

            if (cmbDeliveryType.SelectedIndex == 0)
            {
                sSql = "SELECT COUNT(*) AS cnt FROM cj_invoice AS a";
                sSql = sSql + " WHERE";
                sSql = sSql + " a.invc_no = '" + ToSqlText(_sInvoice) + "'";
            }
            else if (cmbDeliveryType.SelectedIndex == 1)
            {
                sSql = "SELECT COUNT(*) AS cnt FROM kdexp_invoice AS a";
                sSql = sSql + " WHERE";
                sSql = sSql + " a.invc_no = '" + ToSqlText(_sInvoice) + "'";
            }

            // int.Parse requires the scalar to be a numeric string. A row count of zero means the
            // invoice is not sent and may be edited.
            if (int.Parse(GVar.Db.ExecuteScalar(sSql, true)) == 0)
            {
                return false;
            }

            return true;

            #endregion
        }

        /// <summary>
        /// Copies the changed field to every row with the same invoice number and midx. When
        /// bSaveYn is true, it also writes that field to zalletra_box_space_sale_m by midx.
        /// </summary>
        private void ChangeFrtAndBox(DataRow _dtRow, string _sFieldName, bool bSaveYn = false, bool bIslandCalYn = false)
        {
            string sSql = string.Empty;
            // One timestamp is taken up front, so the grid rows and the database update record the
            // same printer-change time.
            string sCurDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // The edited row matches its own filter, so it is always part of dRows and gets the
            // derived values in the loop, such as deli_price and island_price. The SQL below reads
            // those values back from _dtRow.
            DataRow[] dRows = m_dtTable.Select("invoiceno_det_moto = '" + _dtRow["invoiceno_det_moto"].ToString() + "' AND midx = " + _dtRow["midx"].ToString());
            if (dRows.Length > 0)
            {
                DataTable dt = null;

                // The customer's address data is fetched once, before the loop, and then copied
                // into every matching row.
                if (_sFieldName == "ship_base_type")
                {
                    GetCustShipInfo(int.Parse(_dtRow["ccode"].ToString()), _dtRow["ship_base_type"].ToString(), out dt);
                }

                for (int i = 0; i < dRows.Length; i++)
                {
                    switch (_sFieldName)
                    {
                        case "invoiceno_frt_dv_cd":
                            dRows[i]["invoiceno_frt_dv_cd"] = _dtRow["invoiceno_frt_dv_cd"].ToString();
                            break;
                        case "invoiceno_box_type_cd":
                            dRows[i]["invoiceno_box_type_cd"] = _dtRow["invoiceno_box_type_cd"].ToString();
                            break;
                        case "invoiceno_det_moto":
                            dRows[i]["invoiceno_det_moto"] = _dtRow["invoiceno_det_moto"].ToString();
                            break;
                        case "shipcharge":
                            // Remote-area rule: the entered value is the base charge. Example: an
                            // entry of 3000 gives shipcharge 6000, deli_price 3000, island_price
                            // 3000 and add_price 0.
                            if (bIslandCalYn == true)
                            {
                                double dDeliPrice = double.Parse(_dtRow["shipcharge"].ToString());
                                dRows[i]["shipcharge"] = dDeliPrice * 2;
                                dRows[i]["deli_price"] = dDeliPrice;
                                dRows[i]["add_price"] = 0;
                                dRows[i]["island_price"] = dDeliPrice;
                            }
                            else
                            {
                                dRows[i]["shipcharge"] = _dtRow["shipcharge"].ToString();
                                dRows[i]["deli_price"] = _dtRow["shipcharge"].ToString();
                                dRows[i]["add_price"] = 0;
                                dRows[i]["island_price"] = 0;
                            }
                            break;
                        case "ship_base_type":
                            dRows[i]["ship_base_type"] = _dtRow["ship_base_type"].ToString();
                            // The consignee fields are overwritten only when the customer lookup
                            // returns exactly one row. A missing customer or duplicate codes leave
                            // the old address in place.
                            if (dt != null && dt.Rows.Count == 1)
                            {
                                dRows[i]["consignee_name"] = dt.Rows[0]["consignee_name"].ToString();
                                dRows[i]["consignee_telno"] = dt.Rows[0]["consignee_telno"].ToString();
                                dRows[i]["consignee_hpno"] = dt.Rows[0]["consignee_hpno"].ToString();
                                dRows[i]["consignee_address"] = dt.Rows[0]["consignee_address"].ToString();
                                dRows[i]["consignee_zipcode"] = dt.Rows[0]["consignee_zipcode"].ToString();
                                dRows[i]["consignee_addr_m"] = dt.Rows[0]["consignee_addr_m"].ToString();
                                dRows[i]["consignee_addr_d"] = dt.Rows[0]["consignee_addr_d"].ToString();
                            }
                            break;
                        case "invoiceprinter":
                            dRows[i]["invoiceprinter"] = _dtRow["invoiceprinter"].ToString();
                            dRows[i]["invoiceprinter_date"] = sCurDateTime;
                            break;
                        case "shipprinter":
                            dRows[i]["shipprinter"] = _dtRow["shipprinter"].ToString();
                            dRows[i]["shipprinter_date"] = sCurDateTime;
                            break;
                    }

                    // Each row is accepted right after it is changed, so the derived values do not
                    // show as pending edits.
                    dRows[i].AcceptChanges();
                }

                // Only the one field group that changed is written, and the row is matched by
                // midx. Other grid rows with the same invoice but a different midx are not part of
                // the update, because dRows was filtered by midx as well.
                if (bSaveYn == true)
                {
                    #region SQL

                    sSql = string.Empty;
                    sSql = "UPDATE zalletra_box_space_sale_m SET";
                    switch (_sFieldName)
                    {
                        case "invoiceno_frt_dv_cd":
                            sSql = sSql + " invoiceno_frt_dv_cd = '" + ToSqlText(_dtRow["invoiceno_frt_dv_cd"].ToString()) + "'";
                            break;
                        case "invoiceno_box_type_cd":
                            sSql = sSql + " invoiceno_box_type_cd = '" + ToSqlText(_dtRow["invoiceno_box_type_cd"].ToString()) + "'";
                            break;
                        case "invoiceno_det_moto":
                            sSql = sSql + " invoiceno_det_moto = '" + ToSqlText(_dtRow["invoiceno_det_moto"].ToString()) + "'";
                            break;
                        case "shipcharge":
                            // The database stores the split prices, deli_price and island_price,
                            // not shipcharge. Both come from _dtRow after the loop filled them in.
                            // With the 3000 example, the database gets deli_price 3000 and
                            // island_price 3000.
                            if (bIslandCalYn == true)
                            {
                                sSql = sSql + " deli_price = '" + ToSqlText(_dtRow["deli_price"].ToString()) + "'";
                                sSql = sSql + " , add_price = 0";
                                sSql = sSql + " , island_price = '" + ToSqlText(_dtRow["island_price"].ToString()) + "'";
                            }
                            else
                            {
                                sSql = sSql + " deli_price = '" + ToSqlText(_dtRow["deli_price"].ToString()) + "'";
                                sSql = sSql + " , add_price = 0";
                                sSql = sSql + " , island_price = 0";
                            }
                            break;
                        case "ship_base_type":
                            sSql = sSql + " ship_base_type = '" + ToSqlText(_dtRow["ship_base_type"].ToString()) + "'";
                            break;
                        case "invoiceprinter":
                            sSql = sSql + " invoiceprinter = '" + ToSqlText(_dtRow["invoiceprinter"].ToString()) + "'";
                            sSql = sSql + " , invoiceprinter_date = '" + sCurDateTime + "'";
                            break;
                        case "shipprinter":
                            sSql = sSql + " shipprinter = '" + ToSqlText(_dtRow["shipprinter"].ToString()) + "'";
                            sSql = sSql + " , shipprinter_date = '" + sCurDateTime + "'";
                            break;
                    }
                    sSql = sSql + " WHERE";
                    sSql = sSql + " midx = '" + ToSqlText(_dtRow["midx"].ToString()) + "'";
                    // The follow-up runs only when at least one row was updated. A failed or
                    // zero-row update leaves the grid with the new values but nothing saved.
                    if (GVar.Db.ExecuteNonQuerySilent(sSql) > 0)
                    {
                        // After a successful shipping-charge save, the edited row's price fields
                        // are written again from their own current values and accepted, so the row
                        // ends up with no pending changes.
                        if (_sFieldName == "shipcharge")
                        {
                            _dtRow["shipcharge"] = _dtRow["shipcharge"].ToString();
                            _dtRow["deli_price"] = _dtRow["deli_price"].ToString();
                            _dtRow["add_price"] = 0;
                            _dtRow["island_price"] = _dtRow["island_price"].ToString();
                            _dtRow.AcceptChanges();
                        }
                    }

                    #endregion
                }
            }
        }

        /// <summary>
        /// Reads the consignee name, phone numbers and address for one customer, based on which
        /// shipping slot is selected. Slot 0 selects the customer's main contact fields and slots 1
        /// to 5 select the matching ship_*_n columns. Any other value matches no CASE branch, so
        /// every column comes back NULL.
        /// </summary>
        private void GetCustShipInfo(int _iCcode, string _sShipBaseType, out DataTable _dtTable)
        {
            _dtTable = null;
            string sSql = string.Empty;
            // The slot value is sent as a quoted, escaped literal and the database compares it
            // against the numbers 0 to 5. For "2", every CASE picks the ship_*_2 columns.
            _sShipBaseType = "'" + ToSqlText(_sShipBaseType) + "'";
            #region SQL

            sSql = "SELECT";
            sSql = sSql + " CASE WHEN " + _sShipBaseType + " = 0 THEN c.comp_name";
            sSql = sSql + " WHEN " + _sShipBaseType + " = 1 THEN c.ship_name_1";
            sSql = sSql + " WHEN " + _sShipBaseType + " = 2 THEN c.ship_name_2";
            sSql = sSql + " WHEN " + _sShipBaseType + " = 3 THEN c.ship_name_3";
            sSql = sSql + " WHEN " + _sShipBaseType + " = 4 THEN c.ship_name_4";
            sSql = sSql + " WHEN " + _sShipBaseType + " = 5 THEN c.ship_name_5";
            sSql = sSql + " END AS consignee_name,";
            sSql = sSql + " CASE WHEN " + _sShipBaseType + " = 0 THEN c.telno";
            sSql = sSql + " WHEN " + _sShipBaseType + " = 1 THEN c.ship_telno_1";
            sSql = sSql + " WHEN " + _sShipBaseType + " = 2 THEN c.ship_telno_2";
            sSql = sSql + " WHEN " + _sShipBaseType + " = 3 THEN c.ship_telno_3";
            sSql = sSql + " WHEN " + _sShipBaseType + " = 4 THEN c.ship_telno_4";
            sSql = sSql + " WHEN " + _sShipBaseType + " = 5 THEN c.ship_telno_5";
            sSql = sSql + " END AS consignee_telno,";
            sSql = sSql + " CASE WHEN " + _sShipBaseType + " = 0 THEN c.hpno";
            sSql = sSql + " WHEN " + _sShipBaseType + " = 1 THEN c.ship_hpno_1";
            sSql = sSql + " WHEN " + _sShipBaseType + " = 2 THEN c.ship_hpno_2";
            sSql = sSql + " WHEN " + _sShipBaseType + " = 3 THEN c.ship_hpno_3";
            sSql = sSql + " WHEN " + _sShipBaseType + " = 4 THEN c.ship_hpno_4";
            sSql = sSql + " WHEN " + _sShipBaseType + " = 5 THEN c.ship_hpno_5";
            sSql = sSql + " END AS consignee_hpno,";
            // The full address joins the zip code, main address and detail address with single
            // spaces. For slot 1 that is ship_zipcode_1, ship_addr_m_1 and ship_addr_d_1.
            sSql = sSql + " CASE WHEN " + _sShipBaseType + " = 0 THEN CONCAT(c.zipcode, ' ', c.addr_m, ' ', c.addr_d)";
            sSql = sSql + " WHEN " + _sShipBaseType + " = 1 THEN CONCAT(c.ship_zipcode_1, ' ', c.ship_addr_m_1, ' ', c.ship_addr_d_1)";
            sSql = sSql + " WHEN " + _sShipBaseType + " = 2 THEN CONCAT(c.ship_zipcode_2, ' ', c.ship_addr_m_2, ' ', c.ship_addr_d_2)";
            sSql = sSql + " WHEN " + _sShipBaseType + " = 3 THEN CONCAT(c.ship_zipcode_3, ' ', c.ship_addr_m_3, ' ', c.ship_addr_d_3)";
            sSql = sSql + " WHEN " + _sShipBaseType + " = 4 THEN CONCAT(c.ship_zipcode_4, ' ', c.ship_addr_m_4, ' ', c.ship_addr_d_4)";
            sSql = sSql + " WHEN " + _sShipBaseType + " = 5 THEN CONCAT(c.ship_zipcode_5, ' ', c.ship_addr_m_5, ' ', c.ship_addr_d_5)";
            sSql = sSql + " END AS consignee_address,";
            sSql = sSql + " CASE WHEN " + _sShipBaseType + " = 0 THEN c.zipcode";
            sSql = sSql + " WHEN " + _sShipBaseType + " = 1 THEN c.ship_zipcode_1";
            sSql = sSql + " WHEN " + _sShipBaseType + " = 2 THEN c.ship_zipcode_2";
            sSql = sSql + " WHEN " + _sShipBaseType + " = 3 THEN c.ship_zipcode_3";
            sSql = sSql + " WHEN " + _sShipBaseType + " = 4 THEN c.ship_zipcode_4";
            sSql = sSql + " WHEN " + _sShipBaseType + " = 5 THEN c.ship_zipcode_5";
            sSql = sSql + " END AS consignee_zipcode,";
            sSql = sSql + " CASE WHEN " + _sShipBaseType + " = 0 THEN c.addr_m";
            sSql = sSql + " WHEN " + _sShipBaseType + " = 1 THEN c.ship_addr_m_1";
            sSql = sSql + " WHEN " + _sShipBaseType + " = 2 THEN c.ship_addr_m_2";
            sSql = sSql + " WHEN " + _sShipBaseType + " = 3 THEN c.ship_addr_m_3";
            sSql = sSql + " WHEN " + _sShipBaseType + " = 4 THEN c.ship_addr_m_4";
            sSql = sSql + " WHEN " + _sShipBaseType + " = 5 THEN c.ship_addr_m_5";
            sSql = sSql + " END AS consignee_addr_m,";
            sSql = sSql + " CASE WHEN " + _sShipBaseType + " = 0 THEN c.addr_d";
            sSql = sSql + " WHEN " + _sShipBaseType + " = 1 THEN c.ship_addr_d_1";
            sSql = sSql + " WHEN " + _sShipBaseType + " = 2 THEN c.ship_addr_d_2";
            sSql = sSql + " WHEN " + _sShipBaseType + " = 3 THEN c.ship_addr_d_3";
            sSql = sSql + " WHEN " + _sShipBaseType + " = 4 THEN c.ship_addr_d_4";
            sSql = sSql + " WHEN " + _sShipBaseType + " = 5 THEN c.ship_addr_d_5";
            sSql = sSql + " END AS consignee_addr_d";
            sSql = sSql + " FROM customers AS c";
            sSql = sSql + " WHERE";
            // The filter is on the customer code. The caller uses the result only when exactly one
            // row comes back.
            sSql = sSql + " c.code = " + _iCcode.ToString();
            _dtTable = GVar.Db.GetDataTable(sSql, true, false);

            #endregion
        }

        /// <summary>
        /// When the grid holds exactly one row, focusing the grid opens an editor right away, so
        /// the single row can be typed into without an extra click.
        /// </summary>
        private void dataview_GotFocus(object sender, RoutedEventArgs e)
        {
            if (m_dtTable != null)
            {
                if (m_dtTable.Rows.Count == 1)
                {
                    if (this.dataview.ActiveEditor == null)
                    {
                        this.dataview.ShowEditor();
                    }
                }
            }
        }
        #endregion

        #region Button Event
        /// <summary>
        /// Opens the print-option dialog on the same m_cfgForm settings, with the set-component
        /// option enabled. After the modal dialog closes, InitFormConfig reloads the settings, so
        /// changes take effect without reopening the screen.
        /// </summary>
        private void btnPrintOption_ilogen_Click(object sender, RoutedEventArgs e)
        {
            TotalInvoiceOutputOptionWindow wnd = new TotalInvoiceOutputOptionWindow(this.m_cfgForm);
            wnd.EnablePrintProdSetComponent = true;
            wnd.Owner = this.Owner;
            wnd.ShowDialog();

            InitFormConfig();
        }
        #endregion
        #region Method
        /// <summary>
        /// Loads the auto-print flag and the set-component print flag from the form settings. Each
        /// defaults to false when no value is stored, and bool.Parse throws if a stored value is
        /// not "True" or "False".
        /// </summary>
        private void InitFormConfig()
        {
            this.m_bAutoInvoicePrint = bool.Parse(this.m_cfgForm.GetValue("송장인쇄_송장출력시자동인쇄", bool.FalseString));
            this.m_bPrintProdSetComponent = bool.Parse(this.m_cfgForm.GetValue("송장인쇄_세트상품_구성품_출력", bool.FalseString));
        }

        /// <summary>
        /// Escapes a value for use inside a single-quoted SQL literal. It doubles backslashes and
        /// then single quotes, so it's\d becomes it''s\\d. A null input returns an empty string,
        /// which the callers place in SQL as ''.
        /// </summary>
        private static string ToSqlText(string _sValue)
        {
            if (_sValue == null)
            {
                return string.Empty;
            }

            return _sValue.Replace("\\", "\\\\").Replace("'", "''");
        }
        #endregion
    }
}

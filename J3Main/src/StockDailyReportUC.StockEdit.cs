/*
 * Supplies computed grid cells and the stock-edit flow for the daily stock report. The
 * unbound-column handler fills a color cell from a stored integer, an after-quantity from current
 * plus ordered quantity, and per-warehouse load place text looked up in a product load place
 * table. The edit button checks the report state and the focused row, opens an edit dialog,
 * refreshes the sheet row from the dialog's values and refocuses that row. For serial-managed
 * products it then passes the edit to a serial routine or opens a serial output window. The
 * content-rendered handler closes the screen when the view permission check fails.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.SerialAndDate;
using J3Main.UserControls;
using MjLib;
using MjLib.DB;
using MjWpfControls;

namespace J3Main
{
    public partial class StockDailyReportUC : MdiChildCommon
    {
        /// <summary>
        /// Serves both reads and writes for unbound columns; the color, after-quantity and load
        /// place blocks are tested one after another, each with its own condition.
        /// </summary>
        private void dataGrid1_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            if (e.Column.FieldName == "color_display")
            {
                if (e.IsGetData)
                {
                    // A null color converts to an empty string here, so the cell value is left
                    // unset.
                    if (e.GetListSourceFieldValue("color").ToString() != string.Empty)
                    {

                        // The stored int is split in machine byte order with bytes[0] as alpha; on
                        // a little-endian machine 0x11223344 gives A=0x44, R=0x33, G=0x22, B=0x11.
                        // A non-numeric string makes int.Parse throw.
                        byte[] bytes = BitConverter.GetBytes(int.Parse(e.GetListSourceFieldValue("color").ToString()));
                        Color color = new Color();
                        color.A = bytes[0];
                        color.R = bytes[1];
                        color.G = bytes[2];
                        color.B = bytes[3];
                        e.Value = color;
                    }
                }
                else
                {
                    // 데이터를 바인딩 한 경우
                    dataGrid1.SetCellValue(
                        dataGrid1.GetRowHandleByListIndex(e.ListSourceRowIndex),
                        "color",
                        e.Value);
                }
            }

            // Computed only with the addon flag on and both quantities non-null, e.g. cur_qty 10
            // and ord_qty 5 show 15; if either is null the cell is not assigned.
            if (GVar.ConfigDB.AddonChltmdans && e.Column == col_aft_qty && e.GetListSourceFieldValue("cur_qty") != DBNull.Value && e.GetListSourceFieldValue("ord_qty") != DBNull.Value)
            {
                double cur_qty = Convert.ToDouble(e.GetListSourceFieldValue("cur_qty"));
                double ord_qty = Convert.ToDouble(e.GetListSourceFieldValue("ord_qty"));
                e.Value = cur_qty + ord_qty;
            }

            // Each load place column carries its warehouse code in Tag, and lookups run only on
            // reads while these columns are shown and the lookup table has rows.
            if (e.Column.FieldName.Contains("add_loadplace_") && e.IsGetData && m_isLoadplaceColumnShow && m_product_loadplaces != null && m_product_loadplaces.Rows.Count > 0)
            {
                DataRowView dr = dataGrid1.GetRowByListIndex(e.ListSourceRowIndex) as DataRowView;
                string add_loadplace_scode = e.Column.Tag.ToString();
                string pcode = dr.Row["pcode"].ToString();
                if (!string.IsNullOrEmpty(add_loadplace_scode) && !string.IsNullOrEmpty(pcode))
                {
                    // Single quotes are doubled so codes containing a quote do not break the
                    // Select filter; only the first match is used.
                    DataRow[] fromDR = m_product_loadplaces.Select(string.Format("scode = '{0}' AND pcode = '{1}'", add_loadplace_scode.Replace("'", "''"), pcode.Replace("'", "''")));

                    if (fromDR != null && fromDR.Length > 0)
                    {
                        e.Value = fromDR[0]["loadplace"].ToString();
                    }
                    else
                    {
                        // No matching product and warehouse pair shows an empty cell.
                        e.Value = string.Empty;
                    }                    
                }
                else
                {
                    // A missing warehouse or product code also shows an empty cell.
                    e.Value = string.Empty;
                }
            }
        }

        private void btnStockEdit_Click(object sender, RoutedEventArgs e)
        {
            StockEditWindowShow();
        }

        private void StockEditWindowShow()
        {
            // Editing needs loaded report data bound to the grid.
            if (m_dtTable == null || this.dataGrid1.ItemsSource == null)
            {
                MessageBox.Show(J3Main.Properties.Resources.Str04957, GMod.GetApplicationProductName(), MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            // Editing is refused while a multi-office selection with rows is active.
            if (fbOffices.ResultMutiCode != "" && fbOffices.ResultDataTable.Rows.Count > 0)
            { 
                MessageBox.Show(J3Main.Properties.Resources.Str10205, GMod.GetApplicationProductName());
                return;
            }
            
            // The addon decides which warehouse control must have a selection; in the single
            // combo, index 0 is rejected.
            if (GVar.ConfigDB.AddonGoldentr)
            {
                if (this.cmbStoreHouses_Multi.SelectedItems.Count == 0)
                {
                    MessageBox.Show(J3Main.Properties.Resources.Str04958, GMod.GetApplicationProductName());
                    return;
                }
            }
            else
            {
                if (this.cmbStoreHouses.SelectedIndex == 0)
                {
                    MessageBox.Show(J3Main.Properties.Resources.Str04958, GMod.GetApplicationProductName());
                    return;
                }
            }

            var rowView = this.dataGrid1.GetRow(this.dataGrid1.View.FocusedRowHandle) as DataRowView;
            // A missing focused row or any positive isSubTotal value blocks editing.
            if (rowView == null || GMod.ConvertToInt(rowView["isSubTotal"].ToString()) > 0)
            {
                MessageBox.Show(J3Main.Properties.Resources.Str09210, "재고수정 오류");
                return;
            }

            // Column 13 is read by position, so this total-row check depends on the column order
            // of m_dtTable.
            if (rowView.Row[13].ToString() == "[합계]")
            {
                MessageBox.Show(J3Main.Properties.Resources.Str09210, "재고수정 오류");
                return;
            }

            // The dialog is opened modally in add-new mode with the focused row and the selected
            // office code; nothing below runs unless it returns true.
            var win = new StockDailyEditWindow();
            win.Owner = Window.GetWindow(this);
            
            win.SetProductInformation(rowView.Row, fbOffices.Code);
            win.SetFormMode(SaveMode.ADDNEW);
            if (win.ShowDialog() == true)
            {
                if (GVar.ConfigDB.AddonWms)
                {
                    // With WMS on, rack and rack case codes from the dialog are passed; otherwise
                    // both are empty strings.
                    RefreshSheetRow(SaveMode.ADDNEW, win.GetEditDealdate(), win.GetEditStoreHouseCode(), win.GetEditQty(), win.GetEditPrice(), win.GetEditRackCode(), win.GetEditRackCaseCode());
                }
                else
                {
                    RefreshSheetRow(SaveMode.ADDNEW, win.GetEditDealdate(), win.GetEditStoreHouseCode(), win.GetEditQty(), win.GetEditPrice(),"","");
                }

                // 선택 된 재고 행으로 이동한다.
                if (rowView.Row != null)
                {
                    // Refocuses by the original DataRow's position in m_dtTable after the refresh.
                    int rowIndex = m_dtTable.Rows.IndexOf(rowView.Row);
                    dataGrid1.View.FocusedRowHandle = dataGrid1.GetRowHandleByListIndex(rowIndex);
                    double _incnt = double.Parse(rowView.Row["in_qty"].ToString());
                    double _outcnt = double.Parse(rowView.Row["out_qty"].ToString());

                    #region [ 임시조치 - 재고수정할때 시리얼관리되는 품목에 대해서 정보 강제입력]
                    // The pcode value is unboxed directly to int, so the column must hold an int.
                    if (GVar.ConfigDB.AddonSerialManager && J3Main.SerialAndDate.Utill.CheckUseSerial((int)rowView.Row["pcode"]))
                    {
                        // A positive edited quantity goes to InsertFirstSerial; zero or a negative
                        // quantity opens the serial output window instead.
                        double _qty = double.Parse(win.GetEditQty());
                        if (_qty > 0)
                        {
                            InsertFirstSerial(rowView, win);
                        }
                        else
                        {
                            OutputSerialWindow serWin = new J3Main.SerialAndDate.OutputSerialWindow();
                            serWin.Owner = Owner;
                            serWin.pcode = (int)rowView.Row["pcode"];
                            serWin.pname = rowView.Row["pname"].ToString();
                            serWin.scode = GMod.ConvertToInt(rowView.Row["scode"].ToString());
                            serWin.ocode = GMod.ConvertToInt(fbOffices.Code);
                            serWin.slip_midx = Convert.ToInt32(win.GetNidx());
                            serWin.slip_seq = 0;
                            serWin.slip_type = SerialAndDate.SlipType.AdjustSale;
                            // The window gets the absolute quantity, e.g. -3 gives qnt 3 and
                            // Delete mode; zero gives qnt 0 and leaves the mode unchanged.
                            serWin.qnt = Math.Abs(_qty);
                            serWin.type = 0;
                            if (_qty < 0)
                            {
                                serWin.mode = SerialAndDate.OutputSerialWindow.WindowMode.Delete;
                            }
                            serWin.mSelectCount = Math.Abs(_qty);

                            serWin.ShowDialog();
                        }
                    }
                    #endregion
                }
            }
        }

        /// <summary>
        /// Builds the arguments for the serial check from the edit dialog and the focused row.
        /// </summary>
        private void InsertFirstSerial(DataRowView detRow, StockDailyEditWindow win)
        {
            //1회싵행 강제조취
            int in_out = -1;
            int mcode = -1;
            int scode = -1;
            int midx = -1;
            int sidx = -1;
            int qty = -1;
            int pcode = -1;

            // The customer code comes from the buy-customer selector, not from the row.
            string custcode = fbCustomersBuy.Code.ToString();

            // in_out is 3 for a positive edited quantity, otherwise 13; the only caller passes a
            // positive quantity, so it receives 3.
            if (Convert.ToDouble(win.GetEditQty()) > 0)
            {
                in_out = 3;
            }
            else
            {
                in_out = 13;
            }
            // Office and warehouse come from the screen's office selection and the edited warehouse.
            mcode = GMod.ConvertToInt(fbOffices.Code);
            scode = GMod.ConvertToInt(win.GetEditStoreHouseCode().ToString());
            midx = Convert.ToInt32(win.GetNidx());
            // Line index and the integer qty are fixed at zero; the real edited quantity is passed
            // separately as a double.
            sidx = 0;
            pcode = (int)detRow["pcode"];
            qty = 0;

            J3Main.SerialAndDate.Utill.CheckOverlapSerial(in_out, midx, sidx, mcode, scode, qty, pcode, custcode, Convert.ToDouble(win.GetEditQty()), false, null);
        }

      

        private void btnStockEditList_Click(object sender, RoutedEventArgs e)
        {
            // Opens the edit list report as a child of the main MDI window.
            MdiChildCommon win = new StockDailyEditListReportUC();
            ((MainWindow)App.Current.MainWindow).MdiChildShow(win);
        }

        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            // A failed permission check for this type's name closes the screen before the date
            // picker is focused.
            if (GVar.Auth.CheckAuth(this.GetType().Name,AuthorityType.VIEW_OR_USE,false,true,true) == false)
            {
                Close(); return;
            }

            dtpDate.Focus();
        }
    }
}

/*
 * Handlers on a domestic sale screen that group the selected detail rows into cargo invoices,
 * print them and remove cargo invoice or factory referral links. Also included are a merge helper
 * for report rows, an SMS button, offline-mode button hiding and the callback that places a
 * product lookup result into the grid. The invoice handlers copy the selected grid rows into a
 * temporary table and sort it by invoice number. They then join each distinct positive number into
 * a comma list that is used directly in SQL IN clauses. All of them share m_dtTableDet, dataGrid1
 * and MasterIndex. After a database change they reload with RefreshDataTable and notify other sale
 * screens through SaleManageUC.SendDataChangedMsg.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO.Ports;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using DevExpress.XtraReports.UI;
using DevExpress.Xpf.Printing;
using DevExpress.XtraPrinting;
using MjLib;
using MjWpfControls;
using MjLib.DB;
using J3Main.BaseClasses;
using J3Main.BaseClasses.Report;
using J3Main.DbObject;
using J3Main.Properties;
using System.Data.SqlClient;
using MjLib.Email;
using DevExpress.Xpf.Grid;
using FluentFTP;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Windows.Controls.Primitives;


namespace J3Main
{
    /// <summary>
    /// 국내 판매전표
    /// </summary>
    public partial class SaleSaveUC : MdiChildCommon
    {
        /// <summary>
        /// Prints cargo invoices for the selected rows. If any selected row already has an invoice,
        /// those invoices are reprinted. Otherwise one new invoice is created for the selection and
        /// kept only if the preview reports that it was printed.
        /// </summary>
        private void btncargoinvoice_Click(object sender, RoutedEventArgs e)
        {
            // Empty rows are removed first so the count reflects real detail lines. With no master
            // selected (MasterIndex -1), or one row or fewer, there is nothing to invoice.
            m_dbDet.DeleteAllEmptyRows(m_dtTableDet);
            if (MasterIndex == -1 || m_dtTableDet.Rows.Count <= 1)
            {
                MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str04235);
                return;
            }

            // 선택된 행이 없거나 마지막 행만 선택되어 있으면 전체 선택으로 판단
            bool bSelectedAll = false;
            // The last list row is treated as the grid's entry row. If nothing or only that row is
            // selected, every row is selected instead, and that row is always deselected
            // afterwards. bSelectedAll records this so a cancelled prompt can clear the selection
            // again.
            int iLastRowHandle = dataGrid1.GetRowHandleByListIndex(m_dtTableDet.Rows.Count - 1);
            if (dataGrid1.SelectedItems.Count == 0)
            {
                dataGrid1.SelectAll();
                bSelectedAll = true;
            }
            else if (dataGrid1.SelectedItems.Count == 1 && dataGrid1.GetSelectedRowHandles()[0] == iLastRowHandle)
            {
                dataGrid1.SelectAll();
                bSelectedAll = true;
            }
            dataGrid1.UnselectItem(iLastRowHandle);

            string cargoinvoiceno = string.Empty;
            string sMemo = string.Empty;
            List<string> listInvoiceNo = new List<string>();

            // Copies the selected rows and sorts them by cargoinvoiceno so equal numbers sit
            // together. Comparing each number with the previous one (sMemo) then keeps each number
            // once. For example, rows numbered 7, 3 and 7 plus one without a number sort to empty,
            // 3, 7, 7 and give the list 3, 7.
            DataTable dtTemp = m_dtTableDet.Clone();
            foreach (DataRowView drv in dataGrid1.SelectedItems)
            {
                // Grip 에서 선택된 항목만 저장
                dtTemp.Rows.Add(drv.Row.ItemArray);
            }
            DataView dv = dtTemp.DefaultView;
            dv.Sort = "cargoinvoiceno ASC";
            dtTemp = dv.ToTable();

            foreach (DataRow dr in dtTemp.Rows)
            {
                if (GMod.ConvertToInt(dr["cargoinvoiceno"]) > 0 && dr["cargoinvoiceno"].ToString() != sMemo)
                {
                    listInvoiceNo.Add(dr["cargoinvoiceno"].ToString());
                    sMemo = dr["cargoinvoiceno"].ToString();
                }
            }

            // The distinct numbers are joined with commas, e.g. "3,7", for the SQL IN clauses
            // below.
            for (int i = 0; i < listInvoiceNo.Count; i++)
            {
                if (cargoinvoiceno != "")
                {
                    cargoinvoiceno += ",";
                }
                cargoinvoiceno += listInvoiceNo[i];
            }

            string sMsg = J3Main.Properties.Resources.Str04233;
            string sCaption = J3Main.Properties.Resources.Str04234;
            // If any selected row already belongs to an invoice, the prompt asks about reprinting
            // rather than creating one.
            if (cargoinvoiceno != string.Empty)
            {
                sMsg = J3Main.Properties.Resources.Str06711 + "\n\n" + J3Main.Properties.Resources.Str06710 + "\n\n" + J3Main.Properties.Resources.Str06707;
                sCaption = J3Main.Properties.Resources.Str04243;
            }
            if (MjLib.MsgBox.ShowYesNo(sMsg, sCaption) == MessageBoxResult.No)
            {
                if (bSelectedAll)
                {
                    dataGrid1.UnselectAll();
                }
                return;
            }

            // m_dtRowOffice is read by both paths below; the method stops when SetOfficeInfo
            // returns false.
            if (!SetOfficeInfo())
            {
                return;
            }

            // The remark printed on the invoice comes from the form configuration, with a resource
            // string as the default.
            string cargoinvoice = m_cfgForm.GetValue("화물송장비고", J3Main.Properties.Resources.Str04248);
            string sSql = string.Empty;
            // Reprint path: the existing invoices are previewed and the method returns without
            // writing to the database. In a mixed selection, the rows without an invoice therefore
            // get none.
            if (cargoinvoiceno != string.Empty)
            {
                sSql = "SELECT a.*, b.dealdate, c.code2 AS pcode2, e.name AS maker_name, c.prod_wt, c.color_name, d.loadplace AS sname";
                sSql += " FROM sale_d AS a";
                sSql += " INNER JOIN sale_cargoinvoice AS b ON a.cargoinvoiceno = b.midx";
                sSql += " INNER JOIN product_m AS c ON a.pcode = c.code";
                sSql += " INNER JOIN product_d AS d ON a.pcode = d.pcode AND d.ocode = " + m_dtRowOffice["code"];
                sSql += " INNER JOIN product_maker AS e ON c.maker_code = e.code";
                sSql += " WHERE b.midx in (" + cargoinvoiceno + ")";
                sSql += " ORDER BY a.cargoinvoiceno";

                DataTable dtSaleInfo = GVar.Db.GetDataTable(sSql, true, false);
                // One report is built per invoice number from that number's rows. dtTableView is
                // reused and cleared only after CreateDocument has laid out the pages. Each later
                // report's pages are appended to the first, so one preview shows all invoices with
                // continuous page numbers.
                XtraReport[] _report = new XtraReport[listInvoiceNo.Count];

                DataTable dtTableView = dtSaleInfo.Clone();
                for (int i = 0; i < listInvoiceNo.Count; i++)
                {
                    foreach (DataRow drP in dtSaleInfo.Rows)
                    {
                        if (listInvoiceNo[i] == drP["cargoinvoiceno"].ToString() && GMod.ConvertToInt(drP["cargoinvoiceno"]) > 0)
                        {
                            dtTableView.Rows.Add(drP.ItemArray);
                        }
                    }

                    _report[i] = new J3Main.BaseClasses.Report.cargoinvoice(m_dtRowOffice, m_dtRowCust, dtTableView
                                                                            , cargoinvoice, listInvoiceNo[i], true);
                    _report[i].CreateDocument();
                    if (i > 0)
                    {
                        _report[0].Pages.AddRange(_report[i].Pages);
                    }
                    dtTableView.Clear();
                }
                _report[0].PrintingSystem.ContinuousPageNumbering = true;

                // The modal preview, owned by the window hosting this control, hides the open,
                // save, document map and send buttons.
                DocumentPreviewWindow previewWindow = new DocumentPreviewWindow();
                previewWindow.Owner = Window.GetWindow(this);
                MjXtraReportPreviewModel previewModel = new MjXtraReportPreviewModel(_report[0], previewWindow);
                previewModel.IsOpenButtonVisible = false;
                previewModel.IsSaveButtonVisible = false;
                previewModel.IsDocumentMapVisible = false;
                previewModel.IsSendVisible = false;
                previewWindow.Model = previewModel;

                previewWindow.WindowState = WindowState.Maximized;
                previewWindow.ShowDialog();
                return;
            }

            J3Main.BaseClasses.Report.cargoinvoice report;

            // New-invoice path: it is reached only when no selected row has an invoice number, so
            // cargoinvoiceno is still empty here.
            DataTable dtPrint = m_dtTableDet.Clone();
            foreach (DataRowView drv in dataGrid1.SelectedItems)
            {
                // Grip 에서 선택된 항목만 저장
                dtPrint.Rows.Add(drv.Row.ItemArray);
            }

            // 화물송장 전표는 전표번호를 따로 발생하지 않고 화물송장전표 테이블 생성에 사용하는 번호를 생성해서 넣어준다.
            int cargoinvoiceNo = GMod.ConvertToInt(GVar.Db.GetMaxData("sale_cargoinvoice", "midx", "", false)) + 1;        // 전표번호를 GetMaxData함수를 이용해서 구하기

            // The header row is written before the detail rows are linked to its midx. With a
            // highest midx of 41 the new invoice gets 42. It stores office, customer, the current
            // time and the login user as both creator and updater.
            sSql = "";
            sSql = " INSERT sale_cargoinvoice (midx, ocode, ccode, dealdate, data_created, data_creator, data_updater)";
            sSql += " VALUES (";
            sSql += string.Format("{0}, {1}, {2}, NOW(), NOW(), {3}, {3})", cargoinvoiceNo, m_dtRowOffice["code"], m_dtRowCust["code"], GVar.LoginUser.UserCode);
            GVar.Db.ExecuteNonQuery(sSql);

            foreach (DataRow dr in dtPrint.Rows)
            {
                // Rows with an empty midx are skipped; each other row is tied to the new invoice
                // by its midx and seq.
                if (dr["midx"].ToString() != string.Empty && cargoinvoiceNo != 0)
                {
                    sSql = "";
                    sSql += string.Format(" UPDATE sale_d SET cargoinvoiceno = {0} WHERE midx = {1} AND seq = {2}", cargoinvoiceNo, dr["midx"], dr["seq"]);
                    GVar.Db.ExecuteNonQuery(sSql);
                }
            }

            // cargoinvoiceno is empty on this path, so it ends up holding only the new number,
            // e.g. "42", which the rollback below uses.
            if (cargoinvoiceno != "")
            {
                cargoinvoiceno += ",";
            }
            cargoinvoiceno += cargoinvoiceNo.ToString();
         
            report = new J3Main.BaseClasses.Report.cargoinvoice(m_dtRowOffice, m_dtRowCust, dtPrint, cargoinvoice, cargoinvoiceNo.ToString(), false);        // 출고전표보고서에 생성된 전표번호 태그하기

            // The report's printing system is adjusted before the preview is built.
            PrintingSystemBase printingSys = report.PrintingSystem;
            if (printingSys.GetCommandVisibility(PrintingSystemCommand.PrintDirect) != CommandVisibility.None)
            {
                printingSys.SetCommandVisibility(PrintingSystemCommand.PrintDirect, CommandVisibility.None);
            }
            if (printingSys.GetCommandVisibility(PrintingSystemCommand.Print) != CommandVisibility.None)
            {
                printingSys.SetCommandVisibility(PrintingSystemCommand.PrintDirect, CommandVisibility.None);
            }

            DocumentPreviewWindow printControl = new DocumentPreviewWindow();
            printControl.Owner = Window.GetWindow(this);
            printControl.WindowState = WindowState.Maximized;
            MjXtraReportPreviewModel printModel = new MjXtraReportPreviewModel(report, printControl);
            printModel.IsOpenButtonVisible = false;
            printModel.IsSaveButtonVisible = false;
            printModel.IsDocumentMapVisible = false;
            printModel.IsSendVisible = false;
            printControl.Model = printModel;

            // The document is built synchronously, not in the background, before the modal preview
            // opens.
            report.CreateDocument(false);

            printControl.ShowDialog();
            // bPrintResult from the preview model decides the outcome. After a print, the grid is
            // reloaded and other sale screens are notified. Otherwise the sale_d links are cleared
            // and the header is deleted, so closing without printing leaves no invoice.
            if (printModel.bPrintResult)
            {
                RefreshDataTable(MasterIndex);
                SaleManageUC.SendDataChangedMsg(m_bizMode, 1);
            }
            else
            {
                if (cargoinvoiceno != "")
                {
                    sSql = "";
                    sSql = "UPDATE sale_d SET cargoinvoiceno = null WHERE cargoinvoiceno in (" + cargoinvoiceno + ")";
                    GVar.Db.ExecuteNonQuery(sSql);

                    sSql = "";
                    sSql = "DELETE FROM sale_cargoinvoice WHERE midx in (" + cargoinvoiceno + ")";
                    GVar.Db.ExecuteNonQuery(sSql);
                }
            }
        }

        /// <summary>
        /// Removes the cargo invoices of the selected rows after confirmation. Distinct numbers are
        /// collected as when printing. The UPDATE clears the number on every sale_d row that
        /// carries it, including unselected rows and rows of other sales, and then deletes the
        /// header rows. If no selected row has a number, a message is shown and nothing is
        /// refreshed.
        /// </summary>
        private void btncargoinvoice_del_Click(object sender, RoutedEventArgs e)
        {
            if (dataGrid1.SelectedItems.Count == 0)
            {
                MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str04259);
                return;
            }
            string sMsg = J3Main.Properties.Resources.Str04244;
            string sCaption = J3Main.Properties.Resources.Str00066;
            if (MjLib.MsgBox.ShowYesNo(sMsg, sCaption) == MessageBoxResult.No)
            {
                return;
            }

            string sSql = string.Empty;

            string sMemo = string.Empty;
            string cargoinvoiceno = string.Empty;


            //삭제되어야 할 cargoinvoiceno 만들기
            DataTable dtTemp = m_dtTableDet.Clone();
            foreach (DataRowView drv in dataGrid1.SelectedItems)
            {
                // Grip 에서 선택된 항목만 저장
                dtTemp.Rows.Add(drv.Row.ItemArray);
            }
            DataView dv = dtTemp.DefaultView;
            dv.Sort = "cargoinvoiceno ASC";
            dtTemp = dv.ToTable();

            foreach (DataRow dr in dtTemp.Rows)
            {
                if (GMod.ConvertToInt(dr["cargoinvoiceno"]) > 0 && dr["cargoinvoiceno"].ToString() != sMemo)
                {
                    sMemo = dr["cargoinvoiceno"].ToString();
                    if (cargoinvoiceno != "")
                    {
                        cargoinvoiceno += ",";
                    }
                    cargoinvoiceno += sMemo;
                }
            }

            if (cargoinvoiceno != "")
            {
                sSql = "";
                sSql = "UPDATE sale_d SET cargoinvoiceno = null WHERE cargoinvoiceno in (" + cargoinvoiceno + ")";
                GVar.Db.ExecuteNonQuery(sSql);

                sSql = "";
                sSql = "DELETE FROM sale_cargoinvoice WHERE midx in (" + cargoinvoiceno + ")";
                GVar.Db.ExecuteNonQuery(sSql);
            }
            else
            {
                MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str04260);
                return;
            }
            RefreshDataTable(MasterIndex);
            SaleManageUC.SendDataChangedMsg(m_bizMode, 1);
        }

        /// <summary>
        /// Follows the same steps as the cargo invoice removal, applied to the factoryreferralno
        /// column and the sale_factory_referral table.
        /// </summary>
        private void btnFactoryReferral_del_Click(object sender, RoutedEventArgs e)
        {
            if (dataGrid1.SelectedItems.Count == 0)
            {
                MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str04258);
                return;
            }
            string sMsg = J3Main.Properties.Resources.Str04245;
            string sCaption = J3Main.Properties.Resources.Str00061;
            if (MjLib.MsgBox.ShowYesNo(sMsg, sCaption) == MessageBoxResult.No)
            {
                return;
            }

            string sSql = string.Empty;

            string sMemo = string.Empty;
            string factoryreferralno = string.Empty;


            //삭제되어야 할 factoryreferralno 만들기
            DataTable dtTemp = m_dtTableDet.Clone();
            foreach (DataRowView drv in dataGrid1.SelectedItems)
            {
                // Grip 에서 선택된 항목만 저장
                dtTemp.Rows.Add(drv.Row.ItemArray);
            }
            DataView dv = dtTemp.DefaultView;
            dv.Sort = "factoryreferralno ASC";
            dtTemp = dv.ToTable();

            foreach (DataRow dr in dtTemp.Rows)
            {
                if (GMod.ConvertToInt(dr["factoryreferralno"]) > 0 && dr["factoryreferralno"].ToString() != sMemo)
                {
                    sMemo = dr["factoryreferralno"].ToString();
                    if (factoryreferralno != "")
                    {
                        factoryreferralno += ",";
                    }
                    factoryreferralno += sMemo;
                }
            }

            if (factoryreferralno != "")
            {
                sSql = "";
                sSql = "UPDATE sale_d SET factoryreferralno = null WHERE factoryreferralno in (" + factoryreferralno + ")";
                GVar.Db.ExecuteNonQuery(sSql);

                sSql = "";
                sSql = "DELETE FROM sale_factory_referral WHERE midx in (" + factoryreferralno + ")";
                GVar.Db.ExecuteNonQuery(sSql);
            }
            else
            {
                MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str04261);
                return;
            }
            RefreshDataTable(MasterIndex);
            SaleManageUC.SendDataChangedMsg(m_bizMode, 1);
        }


        /// <summary>
        /// (특정 업체 전용) 노말로는 입력하고 보고서에서는 합계로 나오도록 처리하는 코드
        /// </summary>
        /// <param name="_productList">상품DB로 부터 읽어온 상품리스트</param>
        /// <returns>합쳐진 테이블</returns>
        private System.Data.DataTable GetMergeProductList_Ixtatix(System.Data.DataTable _productList)
        {
            // Rows keep the order of first appearance. A row merges into an earlier one when
            // pname, unit_det and price match as strings, so "990" and "990.00" stay separate. A
            // row is added only when nothing matches, so at most one row of _table can match. Sums
            // are written to the copies in _table; the input rows are not changed.
            System.Data.DataTable _table = _productList.Clone();

            for (int i = 0; i < _productList.Rows.Count; i++)
            {
                System.Data.DataRow _dr1 = _productList.Rows[i];

                bool _mr = false;
                foreach (System.Data.DataRow _dr2 in _table.Rows)
                {
                    if (_dr2["pname"].ToString().Equals(_dr1["pname"].ToString()) &&
                        _dr2["unit_det"].ToString().Equals(_dr1["unit_det"].ToString()) &&
                        _dr2["price"].ToString().Equals(_dr1["price"].ToString()))
                    {
                        // Norms are joined only when the pcode differs. Example: rows Water,
                        // 500ml, 990 with pcode A (pnorm x, qty 2) and B (pnorm y, qty 3) become
                        // one row with pnorm "x, y" and qty 5.
                        if (_dr2["pcode"].ToString() != _dr1["pcode"].ToString())         // 같은상품(500ml, 500ml, 990원) 이 여러개 등록되어 있을 
                        {
                            _dr2["pnorm"] += string.Format(", {0}", _dr1["pnorm"]);
                        }

                        // Quantities, amounts and VAT are converted with GMod.ConvertToDouble and
                        // added.
                        _dr2["qty"] = GMod.ConvertToDouble(_dr2["qty"].ToString()) + GMod.ConvertToDouble(_dr1["qty"].ToString());
                        _dr2["sup_amt"] = GMod.ConvertToDouble(_dr2["sup_amt"].ToString()) + GMod.ConvertToDouble(_dr1["sup_amt"].ToString());
                        _dr2["vat"] = GMod.ConvertToDouble(_dr2["vat"].ToString()) + GMod.ConvertToDouble(_dr1["vat"].ToString());
                        _dr2["box_qty"] = GMod.ConvertToDouble(_dr2["box_qty"].ToString()) + GMod.ConvertToDouble(_dr1["box_qty"].ToString());
                        _dr2["pce_qty"] = GMod.ConvertToDouble(_dr2["pce_qty"].ToString()) + GMod.ConvertToDouble(_dr1["pce_qty"].ToString());
                        _dr2["bowl_qty"] = GMod.ConvertToDouble(_dr2["bowl_qty"].ToString()) + GMod.ConvertToDouble(_dr1["bowl_qty"].ToString());

                        _mr = true;
                    }
                }

                if (!_mr)
                {
                    _table.Rows.Add(_dr1.ItemArray);
                }
            }

            return _table;
        }

        /// <summary>
        /// Passes the phone box text and the customer box text to ModSMSLink.TransSms with an empty
        /// third argument.
        /// </summary>
        private void btnSms_Click(object sender, RoutedEventArgs e)
        {
            J3Main.BaseClasses.ModSMSLink.TransSms(txtHpNo.Text, fbCustomer.Text, "");
        }

        /// <summary>
        /// Collapses these toolbar buttons; this method makes none of them visible again.
        /// </summary>
        private void visibleSetOfOfflineMode()
        {
            btnLinkWin.Visibility = Visibility.Collapsed;
            btnOrder.Visibility = Visibility.Collapsed;
            btnPrintTax.Visibility = Visibility.Collapsed;
            btnCopyToOffie.Visibility = Visibility.Collapsed;
            btnCopy.Visibility = Visibility.Collapsed;
            btnProdInfo.Visibility = Visibility.Collapsed;
            btnCalcProfit.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Receives a product lookup result for row _iIndex. Only a result whose sUuid equals the
        /// pending m_sProdUuid is used. The id is cleared at once so a repeated delivery is
        /// ignored. A negative index falls back to the focused row.
        /// </summary>
        public void ReturnProdDataTable(System.Data.DataTable _dtTable, int _iIndex, bool _isUpdateMode, string sUuid)
        {
            if (m_sProdUuid != sUuid)
                return;

            m_sProdUuid = string.Empty;

            bool isEnd = false;

            if (_iIndex < 0 && dataGrid1.View.FocusedRowHandle > -1)
            {
                _iIndex = dataGrid1.View.FocusedRowHandle;
            }

            dataGrid1.GetRow(_iIndex);

            if (_dtTable != null && _dtTable.Rows.Count > 0)
            {
                m_prodFindedTable = null;
                // A copy is kept so that the columns added below do not change the caller's table.
                m_prodFindedTable = _dtTable.Copy();

                m_prodFindedReturnTable = null;

                // With the AddonSoltelio option, each found product gets the storehouse whose name
                // equals its loadplace. If loadplace is empty, it gets the login user's
                // storehouse. If no storehouse has that name, scode keeps its default of 1 and
                // sname stays empty.
                if (GVar.ConfigDB.AddonSoltelio)
                {
                    DataColumn cScode = new DataColumn("scode", typeof(int));
                    cScode.DefaultValue = 1;
                    m_prodFindedTable.Columns.Add(cScode);

                    cScode = new DataColumn("sname", typeof(string));
                    m_prodFindedTable.Columns.Add(cScode);

                    foreach (DataRow drFinded in m_prodFindedTable.Rows)
                    {
                        if (drFinded["loadplace"].ToString() != string.Empty)
                        {
                            DataRow drStorehouse = GVar.Db.GetDataRow("SELECT code, name FROM storehouses WHERE name = '" + drFinded["loadplace"].ToString().Replace("'", "''") + "'");
                            if (drStorehouse != null)
                            {
                                drFinded["scode"] = drStorehouse["code"];
                                drFinded["sname"] = drStorehouse["name"];
                            }
                        }
                        else
                        {
                            drFinded["scode"] = GVar.LoginUser.StoreHouseCode;
                            drFinded["sname"] = GVar.LoginUser.StoreHouseName;
                        }
                    }
                }

                // pricetype is added with no values set here.
                DataColumn c = new DataColumn("pricetype", typeof(string));
                m_prodFindedTable.Columns.Add(c);

                // Only the first result row goes into the grid. If InputProduct fails, the editor
                // reopens on the pname column of the same row so another search can be made.
                if (InputProduct(_iIndex, m_prodFindedTable.Rows[0], false) == false)
                {
                    m_bForceCellValueChanged = false;
                    dataGrid1.View.HideEditor();
                    dataGrid1.CurrentColumn = dataGrid1.Columns["pname"];       // 상품코드컬럼
                    tableView1.FocusedRowHandle = _iIndex;
                    if (tableView1.ActiveEditor == null)
                    {
                        tableView1.ShowEditor();
                    }
                }
                else
                {
                    // In update mode the edit is ended. Otherwise the row is made Unchanged and
                    // then marked Added, because DataRow.SetAdded works only on an Unchanged row;
                    // this way the row counts as new.
                    if (_isUpdateMode == true)
                    {
                        m_dtTableDet.Rows[_iIndex].EndEdit();
                    }
                    else
                    {
                        m_dtTableDet.Rows[_iIndex].AcceptChanges();
                        m_dtTableDet.Rows[_iIndex].SetAdded();
                    }
                    // ProdCellValueChanged receives the row together with the whole lookup table.
                    ProdCellValueChanged(_iIndex, m_dtTableDet.Rows[_iIndex], m_prodFindedTable);

                    // Decides where focus goes next. In update mode it stays in the tab order. For
                    // a new row with no tab stops, or only one, it jumps to the first tab column
                    // of the last row.
                    if (_isUpdateMode)
                    {
                        isEnd = false;
                    }
                    else if (m_gridTabStops == null)
                    {
                        isEnd = true;
                    }
                    else if (m_gridTabStops.Length == 1)
                    {
                        isEnd = true;
                    }

                    int focusedColumn = 0;
                    if (isEnd == false)
                    {
                        // m_bTabCheck is true only while focus is moved by the code below.
                        m_bTabCheck = true;
                        if (IsTabStopColumn(dataGrid1.CurrentColumn.FieldName))
                        {
                            // The current column's position among the tab stops picks the next
                            // stop. With stops pname, qty and price and the cursor on pname, focus
                            // goes to qty. From price it moves to the next cell and then to the
                            // first tab column.
                            for (int fc = 0; fc < m_gridTabStops.Length; fc++)
                            {
                                if (m_gridTabStops[fc] == dataGrid1.CurrentColumn.FieldName)
                                {
                                    focusedColumn = fc;
                                }
                            }

                            if (focusedColumn + 1 < m_gridTabStops.Length)
                            {
                                dataGrid1.Focus();
                                tableView1.FocusedRowHandle = dataGrid1.View.FocusedRowHandle;
                                // 입력되었던 필드의 다음 필드포커스 잡아주기
                                dataGrid1.CurrentColumn = dataGrid1.Columns[m_gridTabStops[focusedColumn + 1]];
                                if (tableView1.ActiveEditor == null)
                                {
                                    tableView1.ShowEditor();
                                }
                            }
                            else
                            {
                                dataGrid1.Focus();
                                tableView1.MoveNextCell();
                                dataGrid1.CurrentColumn = dataGrid1.GetFirstTabColumn(new MjDataGrid.IsTabStopColumnDelegate(IsTabStopColumn));
                                tableView1.FocusedRowHandle = dataGrid1.View.FocusedRowHandle;
                                if (tableView1.ActiveEditor == null)
                                {
                                    tableView1.ShowEditor();
                                }
                            }
                        }
                        else
                        {
                            // If the current column is not a tab stop, the focused row is selected
                            // and its editor is reopened.
                            dataGrid1.Focus();
                            tableView1.FocusedRowHandle = dataGrid1.View.FocusedRowHandle;
                            dataGrid1.SelectItem(dataGrid1.View.FocusedRowHandle);
                            if (tableView1.ActiveEditor == null)
                            {
                                tableView1.CloseEditor();
                                tableView1.ShowEditor();
                            }
                        }

                        m_bTabCheck = false;
                    }
                    else
                    {
                        dataGrid1.Focus();
                        tableView1.MoveLastRow();
                        dataGrid1.CurrentColumn = dataGrid1.GetFirstTabColumn(new MjDataGrid.IsTabStopColumnDelegate(IsTabStopColumn));
                        dataGrid1.SelectItem(dataGrid1.View.FocusedRowHandle);
                        if (tableView1.ActiveEditor == null)
                        {
                            tableView1.ShowEditor();
                        }
                        m_iFocusProd = -1;
                    }
                }
                m_iFocusProd = -1;
            }
            else
            {
                // With a null or empty result, the pname editor is reopened on the same row and
                // m_iFocusProd is set to 0 instead of -1.
                dataGrid1.View.HideEditor();

                dataGrid1.CurrentColumn = dataGrid1.Columns["pname"];       // 상품코드컬럼
                tableView1.FocusedRowHandle = _iIndex;
                if (dataGrid1.View.ActiveEditor == null)
                {
                    dataGrid1.View.ShowEditor();
                }
                m_iFocusProd = 0;
            }
        }

    }
}

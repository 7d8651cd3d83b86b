/*
 * Builds and previews printed estimates for the form. EstimatePrint_Base checks that a printer
 * queue, a customer and detail rows exist. It then fills the shared master row m_dtRowMst with
 * formatted dates, an amount-in-words line and the customer name. A form setting picks the custom
 * or standard report; saved page margins are applied from the config database, a modal preview is
 * shown, and the margins are written back. EstimatePrint_Britetia and the two PrintEmpty methods
 * build other reports with the same preview setup, while the remaining handlers open the option
 * window, export the grid, copy, export to other documents, close, or insert a detail row.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Drawing.Printing;
using System.Printing;

using MjLib;
using MjLib.DB;
using MjWpfControls;

using J3Main.DbObject;
using J3Main.BaseClasses;
using J3Main.BaseClasses.Report;

using DevExpress.XtraReports;
using DevExpress.XtraReports.UI;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Editors;
using System.IO;

namespace J3Main
{
    /// <summary>
    /// EstimateSaveUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class EstimateSaveUC : MdiChildCommon
    {
        // 견적서 출력
        private void EstimatePrint_Base(string sSendderName)
        {
            // A PrintServer created without arguments refers to the local machine; its queues are
            // counted so a machine without printers gets a message before any data is touched.
            PrintServer printServer = new PrintServer();

            if (printServer.GetPrintQueues().Count() == 0)
            {
                MessageBox.Show(Properties.Resources.Str04062, Properties.Resources.Str01055);
                return;
            }

            // A blank customer box stops printing before any master-row field is changed.
            if (fbCustomer.Text == string.Empty)
            {
                MsgBox.ShowExclamation(Properties.Resources.Str04056);
                return;
            }

            // Checked before any formatting, so an estimate without detail rows leaves the master
            // row untouched.
            if (m_dtTableDet.Rows.Count < 1)
            { // Row Count가 1 보다 작으면 Report 출력 되지 않는다..
                MsgBox.ShowError(Properties.Resources.Str04054);
                return;
            }

            // Stops here when SetOfficeInfo returns false; otherwise the office row m_dtRowOffice
            // is handed to the report further down.
            if (!SetOfficeInfo()) { return; }

            // The btnPrnSale sender prints the form as a delivery note: payment type and validity
            // are blanked in the master row, delivery-date printing is switched off, and the title
            // and phrase fields are replaced. The same sender assigns these fields again inside
            // the report branch below.
            if (sSendderName == "btnPrnSale")
            {
                m_isPrintDeliverydate = false;

                m_dtRowMst["paytype"] = string.Empty;
                m_dtRowMst["validate"] = string.Empty;

                m_PrintTitle = " 납   품   서";

                m_sEstimateMungu = "아래와 같이 납품합니다.";

                // estidate receives deliverydate as yyyy-MM-dd text. A DateTime value is
                // formatted, while a value already stored as a string passes through unchanged
                // because a format string only applies to formattable values.
                m_dtRowMst["estidate"] = string.Format("{0:yyyy-MM-dd}", m_dtRowMst["deliverydate"]);


            }
            else
            {
                // Every other sender keeps the estimate's own date, normalized to the same
                // pattern.
                m_dtRowMst["estidate"] = string.Format("{0:yyyy-MM-dd}", m_dtRowMst["estidate"]);
            }

            PrintSetting();

            string strChineseTotAmt = null;
            string strSql = null;
            // currency_unit starts as the won symbol and is replaced by the customer's
            // currency_unit column only when ccode parses as a long. The parsed number, not the
            // raw text, is put into the SQL.
            string currency_unit = "₩";
            string strCurrency = string.Empty;
            long lCustomerCode;

            if (long.TryParse(m_dtRowMst["ccode"].ToString(), out lCustomerCode))
            {
                strSql = "SELECT currency_unit FROM customers where code=" + lCustomerCode.ToString();
                currency_unit = GVar.Db.ExecuteScalar(strSql);
            }

            // Maps the currency symbol to the word that follows the amount in words. Any other
            // value falls back to the won word, while currency_unit keeps that value and still
            // appears inside the parentheses.
            switch (currency_unit)
            {
                case "₩":
                    strCurrency = "원정";
                    break;
                case "$":
                    strCurrency = "달러정";
                    break;
                case "¥":
                    strCurrency = "엔화정";
                    break;
                case "€":
                    strCurrency = "유로정";
                    break;
                case "£":
                    strCurrency = "파운드정";
                    break;
                case "元":
                    strCurrency = "위안정";
                    break;
                default:
                    strCurrency = "원정";
                    break;
            }

            // Builds the amount line as "일금" + GetNumberToHangul(amount) + currency word + "  (" +
            // symbol + " " + displayed total + ")". A self-entered total in txtTotAmt wins;
            // otherwise m_isPrintVat picks m_total[2], and failing both m_total[0] is used.
            // Example: "1,234.56" with the box checked loses its commas, truncates to 1234 and
            // converts "1234"; with ₩ the line ends "원정  (₩ 1,234.56)".
            if (chkTotAmt_Self.IsChecked == true)
            {
                Decimal decTotAmt = Math.Truncate(GMod.ConvertToDecimal(txtTotAmt.Text.Replace(",", "")));

                strChineseTotAmt = MjLib.StringUtil.GetNumberToHangul(decTotAmt.ToString());
                strChineseTotAmt = "일금" + strChineseTotAmt + strCurrency + "  (";
                strChineseTotAmt += currency_unit;
                strChineseTotAmt = strChineseTotAmt + " " + txtTotAmt.Text.ToString() + ")";
            }
            else if (m_isPrintVat)
            {
                // Truncation drops the fraction, so 1234.9 becomes 1234 before conversion; the
                // figure in parentheses is still the text of txtTotAmt.
                Double dblTotAmt = Math.Truncate(m_total[2]);

                strChineseTotAmt = MjLib.StringUtil.GetNumberToHangul(dblTotAmt.ToString());
                strChineseTotAmt = "일금" + strChineseTotAmt + strCurrency + "  (";
                strChineseTotAmt += currency_unit;
                strChineseTotAmt = strChineseTotAmt + " " + txtTotAmt.Text.ToString() + ")";
            }
            else
            {
                // Same construction from m_total[0], but the figure in parentheses is the content
                // of the txtTotSupl label instead of txtTotAmt.
                Double dblTotAmt = Math.Truncate(m_total[0]);

                strChineseTotAmt = MjLib.StringUtil.GetNumberToHangul(dblTotAmt.ToString());
                strChineseTotAmt = "일금" + strChineseTotAmt + strCurrency + "  (";
                strChineseTotAmt += currency_unit;
                strChineseTotAmt = strChineseTotAmt + " " + txtTotSupl.Content.ToString() + ")";
            }

            // deliverydate is normalized after estidate may have been copied from it, so both
            // reach the report as yyyy-MM-dd text.
            m_dtRowMst["deliverydate"] = string.Format("{0:yyyy-MM-dd}", m_dtRowMst["deliverydate"]);

            string strTemp = "";

            // Overwrites the customer name and contact fields in the master row for printing. Any
            // exception in this block is caught and ignored: fields set before the failure keep
            // their new values, the rest keep their old ones, and printing carries on.
            try
            {
                long lFindCode;

                if (string.IsNullOrEmpty(fbCustomer.Code) == false && long.TryParse(fbCustomer.Code, out lFindCode))
                {
                    // m_IsPrintComplias chooses between the comp_alias and comp_name columns. The
                    // chosen column name and the code, parsed as a long, are inserted into the
                    // query text.
                    if (m_IsPrintComplias == false)
                    {
                        strTemp = "c.comp_name";
                    }
                    else
                    {
                        strTemp = "c.comp_alias";
                    }
                    string sQuery = string.Format("SELECT {0} AS name FROM customers AS c WHERE c.code = {1}", strTemp, lFindCode);

                    DataRow dr = GVar.Db.GetDataRow(sQuery);

                    // When no customer row matches, the name and contact fields keep their earlier
                    // values.
                    if(dr != null)
                    {
                        m_dtRowMst["comp_name"] = dr["name"];
                        // The contact fields come from the form's text boxes, not from the
                        // customer table.
                        m_dtRowMst["telno"] = txtEstiTelNo.Text;
                        m_dtRowMst["faxno"] = txtEstiFaxNo.Text;
                        m_dtRowMst["hpno"] = txtEstiHpno.Text;
                        m_dtRowMst["email"] = txtEstiEmail.address;

                        // With the project add-on enabled and the m_Items entry equal to "1", the
                        // project text is appended in parentheses; for example, name "ABC" and
                        // project "P1" print as "ABC(P1)".
                        if(GVar.ConfigDB.AddonProjectManage && m_Items["견적서_인쇄상호명"].ToString() == "1")
                        {
                            m_dtRowMst["comp_name"] = dr["name"].ToString() + "(" + fbProject.Text + ")";
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            m_dbDet.DeleteAllEmptyRows(m_dtTableDet);

            // The setting is stored as text and defaults to False. When it is true,
            // EstimateReport_New is built with the custom grid widths; otherwise EstimateReport is
            // built with the standard widths. Boolean.Parse throws on any text other than true or
            // false.
            if (Boolean.Parse(m_cfgForm.GetValue("견적서인쇄_커스텀양식사용", false.ToString())))
            {
                // Receives the amount line and the master row prepared above. The last argument is
                // an empty string, whereas PrintEmpty_Base passes "Empty".
                EstimateReport_New rpt = new EstimateReport_New(m_dtRowMst, m_dtTableDet, null, m_dtRowOffice, strChineseTotAmt, columnWidth, m_DataGridPrintWith_Custom, m_Items, "");

                if (sSendderName == "btnPrnSale")
                {
                    // For btnPrnSale, the delivery-date flag, title and phrase are read again from
                    // form settings. If the title setting equals its default text, resource
                    // Str04051 is used; any other value takes the stored title text. The phrase
                    // falls back to resource Str04053.
                    m_isPrintDeliverydate = Boolean.Parse(m_cfgForm.GetValue("견적서인쇄_납품예정일인쇄", true.ToString()));

                    if(m_cfgForm.GetValue("견적서인쇄_제목설정", "견적서") == "견적서")

                    {
                        m_PrintTitle = Properties.Resources.Str04051;
                    }
                    else
                    {
                        m_PrintTitle = m_cfgForm.GetValue("견적서인쇄_제목텍스트", string.Empty);
                    }

                    m_sEstimateMungu = m_cfgForm.GetValue("견적서인쇄_견적문구", Properties.Resources.Str04053);
                }

                // Images are exported as raw data and Xls/Xlsx cells as text, and each sheet is
                // fitted to the printed page width.
                rpt.ExportOptions.Image.ExportMode = DevExpress.XtraPrinting.ImageExportMode.RawData;
                rpt.ExportOptions.Xls.TextExportMode = DevExpress.XtraPrinting.TextExportMode.Text;
                rpt.ExportOptions.Xlsx.TextExportMode = DevExpress.XtraPrinting.TextExportMode.Text;

                rpt.ExportOptions.Xls.FitToPrintedPageWidth = true;
                rpt.ExportOptions.Xlsx.FitToPrintedPageWidth = true;

                // Sets every command in this array to CommandVisibility.None, hiding it from the
                // preview.
                rpt.PrintingSystem.SetCommandVisibility(
                    new DevExpress.XtraPrinting.PrintingSystemCommand[]
                                            {
                                                DevExpress.XtraPrinting.PrintingSystemCommand.SaveAs,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.PrintSetup,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.Margins,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.PrintSetup ,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.PageSetup,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.Landscape,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.ExportXls,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.ExportXlsx,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.Print ,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.ExportFile,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.Send,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.File,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.Print,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.ExportCsv,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.ExportTxt,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.ShowMarginsWarning,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.ClosePreview
                                            },
                    DevExpress.XtraPrinting.CommandVisibility.None);


                // The preview is owned by the window hosting this control and opens maximized.
                // MjXtraReportPreviewModel ties the report to that window, with the open, save,
                // document-map and send items turned off.
                DevExpress.Xpf.Printing.DocumentPreviewWindow documentPreview = new DevExpress.Xpf.Printing.DocumentPreviewWindow();
                documentPreview.Owner = Window.GetWindow(this);
                documentPreview.WindowState = WindowState.Maximized;

                MjXtraReportPreviewModel previewModel = new MjXtraReportPreviewModel(rpt, documentPreview);

                // Buttons visibility.
                previewModel.IsOpenButtonVisible = false;
                previewModel.IsSaveButtonVisible = false;

                // Explorer visibility.
                previewModel.IsDocumentMapVisible = false;

                previewModel.IsSendVisible = false;

                documentPreview.Model = previewModel;

                // Page settings are read under this control's Name plus "_PrintContent" as
                // semicolon-separated key=value pairs, such as
                // "Landscape=False;LeftMargin=50;RightMargin=40;TopMargin=30;BottomMargin=30".
                // Both report branches share this key.
                string prtSet = GVar.ConfigDB.GetValue( this.Name + "_PrintContent", string.Empty);
                int marginLeft = 0;

                try
                {

                    // Parsing stops at the first empty segment, so a trailing ';' or an empty
                    // setting applies nothing more. Keys that are not recognized are skipped.
                    string[] optList = prtSet.Split(';');
                    foreach (string opt in optList)
                    {
                        if (opt == string.Empty) { break; }
                        string[] values = opt.Split('=');
                        if (values[0] == "Landscape")
                            rpt.Landscape = Boolean.Parse(values[1]);
                        else if (values[0] == "LeftMargin")
                        {
                            // The report's left margin is the stored value plus the float offset
                            // in m_Items, but marginLeft keeps only the stored value so the offset
                            // is not saved and added again next time. Example: stored 50 with
                            // offset 10 gives a report margin of 60, and 50 is written back.
                            rpt.Margins.Left = (int)(int.Parse(values[1]) + (float)m_Items["견적서인쇄_왼쪽여백"]);
                          
                            marginLeft = int.Parse(values[1]);
                        }
                        else if (values[0] == "RightMargin")
                            rpt.Margins.Right = int.Parse(values[1]);
                        else if (values[0] == "TopMargin")
                            rpt.Margins.Top = int.Parse(values[1]);
                        else if (values[0] == "BottomMargin")
                            rpt.Margins.Bottom = int.Parse(values[1]);
                    }
                }
                catch (Exception ex)
                {

                    // A malformed entry, such as one without '=' or with a non-numeric value,
                    // lands here. Entries applied before it stay in effect and the preview still
                    // opens.
                    GMod.ExceptionCommon(ex,true, "그리드 PrintContent 복원오류");
                }

                // The document is generated before the modal preview opens. ShowDialog blocks
                // until the user closes it, so the values saved afterwards include changes made in
                // the preview.
                rpt.CreateDocument(false);

                documentPreview.ShowDialog();

                // With no stored left margin, or a stored 0, the report's current left margin is
                // saved instead.
                if(marginLeft == 0)
                {
                    marginLeft = rpt.Margins.Left;
                }

                // Writes the settings back in the key=value format the parser above reads.
                // Landscape and the right, top and bottom margins come from the printing system's
                // page settings; the left margin comes from marginLeft.
                GVar.ConfigDB.SetValue(this.Name + "_PrintContent", "Landscape=" + rpt.PrintingSystem.PageSettings.Landscape.ToString() +
                                                                   ";LeftMargin=" + marginLeft.ToString() +
                                                                   ";RightMargin=" + rpt.PrintingSystem.PageSettings.RightMargin.ToString() +
                                                                   ";TopMargin=" + rpt.PrintingSystem.PageSettings.TopMargin.ToString() +
                                                                   ";BottomMargin=" + rpt.PrintingSystem.PageSettings.BottomMargin.ToString());
            }
            else
            {
                XtraReport rpt = null;
                
                // Standard layout: the same preparation, preview and margin handling as the custom
                // branch, using EstimateReport with m_DataGridPrintWith.
                rpt = new EstimateReport(m_dtRowMst, m_dtTableDet, null, m_dtRowOffice, strChineseTotAmt, columnWidth, m_DataGridPrintWith, m_Items, "");

                if (sSendderName == "btnPrnSale")
                {
                    // Same settings reread as in the custom branch when the sender is btnPrnSale.
                    m_isPrintDeliverydate = Boolean.Parse(m_cfgForm.GetValue("견적서인쇄_납품예정일인쇄", true.ToString()));

                    if (m_cfgForm.GetValue("견적서인쇄_제목설정", "견적서") == "견적서")
                    {
                        m_PrintTitle = Properties.Resources.Str04051;
                    }
                    else
                    {
                        m_PrintTitle = m_cfgForm.GetValue("견적서인쇄_제목텍스트", string.Empty);
                    }

                    m_sEstimateMungu = m_cfgForm.GetValue("견적서인쇄_견적문구", Properties.Resources.Str04053);
                }

                rpt.ExportOptions.Image.ExportMode = DevExpress.XtraPrinting.ImageExportMode.RawData;
                rpt.ExportOptions.Xls.TextExportMode = DevExpress.XtraPrinting.TextExportMode.Text;
                rpt.ExportOptions.Xlsx.TextExportMode = DevExpress.XtraPrinting.TextExportMode.Text;

                rpt.ExportOptions.Xls.FitToPrintedPageWidth = true;
                rpt.ExportOptions.Xlsx.FitToPrintedPageWidth = true;

                rpt.PrintingSystem.SetCommandVisibility(
                    new DevExpress.XtraPrinting.PrintingSystemCommand[] 
                                            { 
                                                DevExpress.XtraPrinting.PrintingSystemCommand.SaveAs,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.PrintSetup,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.Margins,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.PrintSetup ,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.PageSetup,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.Landscape,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.ExportXls,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.ExportXlsx,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.Print ,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.ExportFile,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.Send,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.File,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.Print,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.ExportCsv,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.ExportTxt,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.ShowMarginsWarning,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.ClosePreview
                                            }, 
                    DevExpress.XtraPrinting.CommandVisibility.None);

                DevExpress.Xpf.Printing.DocumentPreviewWindow documentPreview = new DevExpress.Xpf.Printing.DocumentPreviewWindow();
                documentPreview.Owner = Window.GetWindow(this);
                documentPreview.WindowState = WindowState.Maximized;

                MjXtraReportPreviewModel previewModel = new MjXtraReportPreviewModel(rpt, documentPreview);

                // Buttons visibility.
                previewModel.IsOpenButtonVisible = false;
                previewModel.IsSaveButtonVisible = false;

                // Explorer visibility.
                previewModel.IsDocumentMapVisible = false;

                previewModel.IsSendVisible = false;

                documentPreview.Model = previewModel;

                string prtSet = GVar.ConfigDB.GetValue(this.Name + "_PrintContent", string.Empty);
                int marginLeft = 0;

                try
                {

                    string[] optList = prtSet.Split(';');
                    foreach (string opt in optList)
                    {
                        if (opt == string.Empty) { break; }
                        string[] values = opt.Split('=');
                        if (values[0] == "Landscape")
                            rpt.Landscape = Boolean.Parse(values[1]);
                        else if (values[0] == "LeftMargin")
                        {
                            // Same offset rule as the custom branch: the report gets the stored
                            // value plus the m_Items offset, and marginLeft keeps the stored value
                            // alone.
                            rpt.Margins.Left = (int)(int.Parse(values[1]) + (float)m_Items["견적서인쇄_왼쪽여백"]);
                            marginLeft = int.Parse(values[1]);
                        }

                        else if (values[0] == "RightMargin")
                            rpt.Margins.Right = int.Parse(values[1]);
                        else if (values[0] == "TopMargin")
                            rpt.Margins.Top = int.Parse(values[1]);
                        else if (values[0] == "BottomMargin")
                            rpt.Margins.Bottom = int.Parse(values[1]);
                    }
                }
                catch (Exception ex)
                {

                    GMod.ExceptionCommon(ex, true, "그리드 PrintContent 복원오류");
                }

                // Built before the modal preview, exactly as in the custom branch.
                rpt.CreateDocument(false);

                documentPreview.ShowDialog();

                if (marginLeft == 0)
                {
                    marginLeft = rpt.Margins.Left;
                }

                // Shares the "_PrintContent" key with the custom branch, so margins set in either
                // layout carry over to the other.
                GVar.ConfigDB.SetValue(this.Name + "_PrintContent", "Landscape=" + rpt.PrintingSystem.PageSettings.Landscape.ToString() +
                                                                   ";LeftMargin=" + marginLeft.ToString() +
                                                                   ";RightMargin=" + rpt.PrintingSystem.PageSettings.RightMargin.ToString() +
                                                                   ";TopMargin=" + rpt.PrintingSystem.PageSettings.TopMargin.ToString() +
                                                                   ";BottomMargin=" + rpt.PrintingSystem.PageSettings.BottomMargin.ToString());
            }
        }
        // 전용 견적서 출력
        private void EstimatePrint_Britetia()
        {
            // Prints the dedicated layout from the estimate identifier in txtMidx. Unlike
            // EstimatePrint_Base, it checks only printers and detail rows, skips the customer,
            // office and amount preparation, and builds BritetiaEstimateReport from idx instead of
            // the form's tables.
            string idx = string.Empty;
            Boolean designmode = true;


            idx = txtMidx.Text;

            PrintServer printServer = new PrintServer();

            if (printServer.GetPrintQueues().Count() == 0)
            {
                MessageBox.Show(Properties.Resources.Str04062, Properties.Resources.Str01055);
                return;
            }


            if (m_dtTableDet.Rows.Count < 1)
            { // Row Count가 1 보다 작으면 Report 출력 되지 않는다..
                MsgBox.ShowError(Properties.Resources.Str04054);
                return;
            }

            // designmode is true only when the database user equals this literal; it becomes the
            // report's third argument.
            if(GVar.Db.DbUser == "designuser01")
            {
                designmode = true;
            }
            else
            {
                designmode = false;
            }

            // PrintEmpty_Britetia builds the same report with true as the second argument.
            XtraReport rpt = new BritetiaEstimateReport(idx,false, designmode);

            rpt.ExportOptions.Image.ExportMode = DevExpress.XtraPrinting.ImageExportMode.RawData;
            rpt.PrintingSystem.SetCommandVisibility(
                new DevExpress.XtraPrinting.PrintingSystemCommand[]
                                            {
                                                DevExpress.XtraPrinting.PrintingSystemCommand.SaveAs,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.PrintSetup,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.Margins,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.PrintSetup ,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.PageSetup,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.Landscape,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.ExportXls,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.ExportXlsx,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.Print ,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.ExportFile,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.Send,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.File,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.Print,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.ExportCsv,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.ExportTxt,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.ShowMarginsWarning,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.ClosePreview
                                            },
                DevExpress.XtraPrinting.CommandVisibility.None);

            // Same preview setup as the base report, but no page settings are read or saved for
            // this layout.
            DevExpress.Xpf.Printing.DocumentPreviewWindow documentPreview = new DevExpress.Xpf.Printing.DocumentPreviewWindow();
            documentPreview.Owner = Window.GetWindow(this);
            documentPreview.WindowState = WindowState.Maximized;

            MjXtraReportPreviewModel previewModel = new MjXtraReportPreviewModel(rpt, documentPreview);

            // Buttons visibility.
            previewModel.IsOpenButtonVisible = false;
            previewModel.IsSaveButtonVisible = false;

            // Explorer visibility.
            previewModel.IsDocumentMapVisible = false;

            previewModel.IsSendVisible = false;
            documentPreview.Model = previewModel;

            rpt.CreateDocument(false);

            documentPreview.ShowDialog();
        }

        private void btnPrintEmpty_Click(object sender, RoutedEventArgs e)
        {
 
            // The setting text selects the layout: false, which is also the default, goes to
            // PrintEmpty_Base and true goes to PrintEmpty_Britetia. Boolean.Parse throws on any
            // other text.
            if (!Boolean.Parse(m_cfgForm.GetValue("견적서인쇄_전용양식사용", false.ToString())))
            {
                PrintEmpty_Base();
                return;
            }
            else
            {
                PrintEmpty_Britetia();
                return;
            }

 
        }
        // 견적서 공백 출력
        private void PrintEmpty_Base()
        {
            // Prints the standard layout with an empty amount line and the "Empty" mode argument.
            // It ignores the custom-layout setting, skips the customer check and master-row
            // formatting, and saves no page settings.
            PrintServer printServer = new PrintServer();

            if (printServer.GetPrintQueues().Count() == 0)
            {
                MessageBox.Show(Properties.Resources.Str04062, Properties.Resources.Str01055);
                return;
            }
           
            if (m_dtTableDet.Rows.Count < 1)
            { // Row Count가 1 보다 작으면 Report 출력 되지 않는다.
                MsgBox.ShowError(Properties.Resources.Str04054);
                return;
            }

            // Office info and PrintSetting are still prepared, as in EstimatePrint_Base, before
            // the report is built.
            if (!SetOfficeInfo()) { return; }

            PrintSetting();


            // No totals are computed on this path, so string.Empty is passed where the amount line
            // goes.
            XtraReport rpt = new EstimateReport(m_dtRowMst, m_dtTableDet, null, m_dtRowOffice, string.Empty, columnWidth, m_DataGridPrintWith, m_Items, "Empty");

            rpt.ExportOptions.Image.ExportMode = DevExpress.XtraPrinting.ImageExportMode.RawData;
            rpt.PrintingSystem.SetCommandVisibility(
                new DevExpress.XtraPrinting.PrintingSystemCommand[] 
                                            { 
                                                DevExpress.XtraPrinting.PrintingSystemCommand.SaveAs,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.PrintSetup,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.Margins,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.PrintSetup ,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.PageSetup,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.Landscape,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.ExportXls,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.ExportXlsx,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.Print ,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.ExportFile,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.Send,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.File,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.Print,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.ExportCsv,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.ExportTxt,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.ShowMarginsWarning,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.ClosePreview 
                                            }, 
                DevExpress.XtraPrinting.CommandVisibility.None);


            DevExpress.Xpf.Printing.DocumentPreviewWindow documentPreview = new DevExpress.Xpf.Printing.DocumentPreviewWindow();
            documentPreview.Owner = Window.GetWindow(this);
            documentPreview.WindowState = WindowState.Maximized;

            MjXtraReportPreviewModel previewModel = new MjXtraReportPreviewModel(rpt, documentPreview);

            // Buttons visibility.
            previewModel.IsOpenButtonVisible = false;
            previewModel.IsSaveButtonVisible = false;

            // Explorer visibility.
            previewModel.IsDocumentMapVisible = false;

            previewModel.IsSendVisible = false;

            documentPreview.Model = previewModel;

            rpt.CreateDocument(false);

            documentPreview.ShowDialog();
        }
        // 견적서 공백 출력
        private void PrintEmpty_Britetia()
        {
            // Same as EstimatePrint_Britetia, but passes true as the report's second argument and
            // has no detail-row check, so it runs even when the grid has no rows.
            string idx = string.Empty;
            Boolean designmode = true;


            idx = txtMidx.Text;

            PrintServer printServer = new PrintServer();

            if (printServer.GetPrintQueues().Count() == 0)
            {
                MessageBox.Show(Properties.Resources.Str04062, Properties.Resources.Str01055);
                return;
            }

            if (GVar.Db.DbUser == "designuser01")
            {
                designmode = true;
            }
            else
            {
                designmode = false;
            }

            DevExpress.XtraReports.UI.XtraReport rpt = new BritetiaEstimateReport(idx,true, designmode);

            rpt.ExportOptions.Image.ExportMode = DevExpress.XtraPrinting.ImageExportMode.RawData;
            rpt.PrintingSystem.SetCommandVisibility(
                new DevExpress.XtraPrinting.PrintingSystemCommand[] 
                                            { 
                                                DevExpress.XtraPrinting.PrintingSystemCommand.SaveAs,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.PrintSetup,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.Margins,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.PrintSetup ,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.PageSetup,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.Landscape,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.ExportXls,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.ExportXlsx,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.Print ,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.ExportFile,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.Send,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.File,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.Print,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.ExportCsv,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.ExportTxt,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.ShowMarginsWarning,
                                                DevExpress.XtraPrinting.PrintingSystemCommand.ClosePreview 
                                            }, 
                DevExpress.XtraPrinting.CommandVisibility.None);


            DevExpress.Xpf.Printing.DocumentPreviewWindow documentPreview = new DevExpress.Xpf.Printing.DocumentPreviewWindow();
            documentPreview.Owner = Window.GetWindow(this);
            documentPreview.WindowState = WindowState.Maximized;

            MjXtraReportPreviewModel previewModel = new MjXtraReportPreviewModel(rpt, documentPreview);

            // Buttons visibility.
            previewModel.IsOpenButtonVisible = false;
            previewModel.IsSaveButtonVisible = false;

            // Explorer visibility.
            previewModel.IsDocumentMapVisible = false;

            previewModel.IsSendVisible = false;

            documentPreview.Model = previewModel;

            rpt.CreateDocument(false);

            documentPreview.ShowDialog();
        }
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            // Exports the grid control dataGrid1 rather than a report, so the report layout and
            // amount line are not part of the output.
            GMod.ExportToExcel(dataGrid1, false, "", false, false, false, true, false, false, "", "", false);
        }
        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            // The option window receives m_cfgForm and the detail table, and is owned by this
            // control's Owner.
            EstimateSaveOptionWindow win = new EstimateSaveOptionWindow(m_cfgForm, m_dtTableDet);
            win.Owner = this.Owner;

            // Manual placement applies only when the primary screen is less than 2000 pixels high;
            // taller screens keep the window's default startup location.
            int screenHeight = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;

            if (screenHeight < 2000)
            {

                win.WindowStartupLocation = WindowStartupLocation.Manual;

                // 부모 창의 중심 좌표 계산
                var parentCenter = this.PointToScreen(new Point(this.ActualWidth / 2, this.ActualHeight / 2));
                // PointToScreen returns device pixels, and TransformFromDevice converts them to
                // device-independent units so they match win.Left and win.Top. The centre is
                // captured now, before the window loads.
                parentCenter = PresentationSource.FromVisual(this).CompositionTarget.TransformFromDevice.Transform(parentCenter);

                // 부모 창의 소유자 창의 화면 해상도 확인 및 위치 설정
                win.Loaded += (s, e2) =>
                {
                    // Positioning waits until the window has loaded; with a null Owner the window
                    // stays where WPF placed it.
                    if (win.Owner != null)
                    {
                        // 소유자 창의 중심을 기준으로 현재 창의 중심 계산
                        win.Left = parentCenter.X - (win.Width / 2);
                        // screenHeight is replaced by the height of the screen holding this
                        // control's window, so the offset below follows that screen rather than
                        // the primary one.
                        var w = new WindowInteropHelper(Window.GetWindow(this));
                        System.Windows.Forms.Screen screenOwner = System.Windows.Forms.Screen.FromHandle(w.Handle);

                        if (screenOwner != null)
                        {
                            screenHeight = screenOwner.Bounds.Height;
                        }

                        // The window's centred top is raised by 200 units on screens up to 768
                        // high and by 300 otherwise. Example: parentCenter.Y 600 and Height 400
                        // give a top of 200 on a 768 screen and 100 on a 1080 screen.
                        if (screenHeight <= 768)
                        {
                            win.Top = parentCenter.Y - (win.Height / 2) - 200;
                        }
                        else
                        {
                            win.Top = parentCenter.Y - (win.Height / 2) - 300;
                        }

                    }
                };
            }

            // Only a confirmed dialog reloads the form configuration and then redisplays stock;
            // cancelling leaves the form unchanged.
            if (win.ShowDialog() == true)
            {
                InitFormConfig();

                DisplayStock();
            }
        }
        //견적서 복사
        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            DataCopy();
        }

        private void btnExportToSale_Click(object sender, RoutedEventArgs e)
        {
            // Sale and order exports share DataExportMain and differ only in the ExportDests
            // value; the buy-order export uses its own method.
            DataExportMain(ExportDests.Sale);
        }

        private void btnExportToOrder_Click(object sender, RoutedEventArgs e)
        {
            DataExportMain(ExportDests.Order);
        }

        private void btnExportToBuyOrder_Click(object sender, RoutedEventArgs e)
        {
            ExportToBuyOrder();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnRowInsert_Click(object sender, RoutedEventArgs e)
        {
            // When CheckEditable(false) fails, no row is added. InsertEmptyRow receives the table,
            // the grid, and the AddNewRow and IsTabStopColumn members.
            if (!CheckEditable(false))
                return;
            m_dbDet.InsertEmptyRow(m_dtTableDet, dataGrid1, AddNewRow, IsTabStopColumn);
        }
    }
}

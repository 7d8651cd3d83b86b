/*
 * Previews and prints electronic tax invoices from the grid and offers an XML download and a
 * points web page button. A left double-click on a row loads that invoice's bill data by approval
 * number and shows it in a preview dialog. Once the user confirms, split date columns are added
 * and the table goes to PaperPrint. PaperPrint and PaperPrint_Double choose a printer, reload
 * print options into the shared m_ fields through SetPrnSetting, then draw each page in three
 * layers before opening the print preview window.
 */
#pragma warning disable 1591

namespace J3Main {
	using System;
	using System.Data;
	using System.Windows;
	using System.Windows.Input;
	using System.Windows.Threading;
	using System.Windows.Controls;

    using System.Data.SqlClient;
    using System.Diagnostics;

    using MjLib;
    using MjWpfForms;

    using J3Main.BaseClasses;
    using System.Windows.Markup;

    using DevExpress.Xpf.Grid;
    using DevExpress.Xpf.Printing;


	/// <summary>
	/// ETaxV3ManageUC.xaml에 대한 상호 작용 논리
	/// </summary>
    public partial class ETaxV3ManageUC : MdiChildCommon {

        #region [ EventHandler ]

        private void btnXmlDownload_Click(object sender, RoutedEventArgs e) {
            // A negative FocusedRowHandle means no data row has focus, such as when nothing is
            // selected or a group row is focused, so there is nothing to export.
            if(dataGrid1.View.FocusedRowHandle < 0) {
                MessageBox.Show("먼저 자료를 선택하세요", Properties.Resources.Str01055);
                return;
            }

            MessageBoxResult iAsk = MessageBox.Show("정말 XML파일을 다운로드 받으시겠습니까?", "XML파일 다운로드", MessageBoxButton.YesNo, MessageBoxImage.Question);
            if(iAsk == MessageBoxResult.No) return;

            // The download runs only on an explicit Yes; closing the box or answering No stops
            // here.
            DownLoadXml();
        }

        private void btnPointList_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult iAsk = MessageBox.Show("포인트 조회를 위한 웹페이지로 이동하시겠습니까?", Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (iAsk == MessageBoxResult.No) return;

            // Opens the address in the system's default handler after the user agrees, without
            // checking whether the launch succeeded.
            Process.Start("http://points.example/pointoutlogin.php");
        }

        #endregion

        #region [ componentmanage ]

        private void dataview_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
        {
            // Only the left button opens the preview; right or middle double-clicks are ignored.
            if (e.ChangedButton != System.Windows.Input.MouseButton.Left)
                return;

            DataTable dtIssue = null;

            // Unlike the XML button, this shows no message; it simply returns when no data row is
            // focused, for example after a double-click on a group row.
            DataRowView drv = dataGrid1.GetFocusedRow() as DataRowView;
            if (drv == null)
                return;
            DataRow dr = drv.Row;

            // The revision reason code, approval number and write date of the clicked row are kept
            // in instance fields; the write date is reduced to an eight-digit yyyyMMdd string,
            // parsed with the current culture.
            m_sTaxCngReason = dr["etaxbil_rvs_cs_cd"].ToString();
            m_sTaxCngAPPV = dr["etaxbil_appv_no"].ToString();
            m_sTaxCngDate = Convert.ToDateTime(dr["write_dt"].ToString()).ToString("yyyyMMdd");

            // Bill data is fetched by approval number and reshaped for display; Copy gives the
            // dialog and the later print steps their own table instead of the one returned by
            // GetEtaxChangeDisPlayTable.
            dtIssue = ModETax_OpenNet.OPNET_GetBillData(dr["etaxbil_appv_no"].ToString());
            dtIssue = GetEtaxChangeDisPlayTable(dtIssue).Copy();

            ETaxV3IssueDiag4Window diag = new ETaxV3IssueDiag4Window(dtIssue, true);
            diag.Owner = this.Owner;
            diag.lab1.Visibility = Visibility.Collapsed;
            diag.lab2.Visibility = Visibility.Collapsed;

            string sPrintType = string.Empty;

            // The txknd text chooses both the heading in the dialog and the label passed to
            // PaperPrint; an unmatched kind leaves sPrintType empty, so printing then receives an
            // empty label.
            if (dr["txknd"].ToString() == Properties.Resources.Str00911)
            {
                diag.LabBType.Content = "전자계산서";
                sPrintType = Properties.Resources.Str03156;
            }
            else if (dr["txknd"].ToString() == "일반세금계산서")
            {
                diag.LabBType.Content = "전자 세금계산서";
                sPrintType = Properties.Resources.Str03156;
            }
            else if (dr["txknd"].ToString() == "수정 세금계산서")
            {
                diag.LabBType.Content = "수정전자 세금계산서";
                sPrintType = "수정 전자";
            }
            else if (dr["txknd"].ToString() == "수정 면세")
            {
                diag.LabBType.Content = "수정 전자계산서";
                sPrintType = "수정 전자";
            }
            else
            {
                diag.LabBType.Content = Properties.Resources.Str02537;
            }

            diag.lab_save.Content = "인쇄(_O)";
            diag.Title = "세금계산서 미리보기";

            // Printing only continues when the dialog returns true; a false result, such as from
            // cancelling, ends the handler without printing.
            if (diag.ShowDialog() == false)
            {
                return;
            }

            // The date columns are added after the dialog closes, so the previewed table does not
            // carry them; the print type the user picked in the dialog decides the layout in
            // PaperPrint.
            SetEtaxPrintTable(dtIssue);

            PaperPrint(dtIssue, diag.m_iPrintType, sPrintType);
        }

        private void SetEtaxPrintTable(DataTable _mDtTable)
        {
            // The table must not already hold these column names, because Columns.Add rejects a
            // duplicate, so this runs once per fetched table.
            _mDtTable.Columns.Add("writeyear", typeof(string));
            _mDtTable.Columns.Add("writemonth", typeof(string));
            _mDtTable.Columns.Add("writeyday", typeof(string));
            _mDtTable.Columns.Add("dealdate2", typeof(string));
            _mDtTable.Columns.Add("dealmonth", typeof(string));

            for (int i = 0; i < _mDtTable.Rows.Count; i++)
            {
                DataRow drTemp = _mDtTable.Rows[i];

                // Write year, month and day are stored as zero-padded text; a write date in month
                // 3, day 7 gives writemonth "03" and writeyday "07".
                DateTime dtTemp = DateTime.Parse(drTemp["writedate"].ToString());

                drTemp["writeyear"] = dtTemp.ToString("yyyy");
                drTemp["writemonth"] = dtTemp.ToString("MM");
                drTemp["writeyday"] = dtTemp.ToString("dd");

                // When dealdate is blank the write date stands in for it, so dealdate2 and
                // dealmonth are always filled; month 3, day 7 becomes "03/07" and "03".
                if (drTemp["dealdate"].ToString() == "")
                {
                    dtTemp = DateTime.Parse(drTemp["writedate"].ToString());
                }
                else
                {
                    dtTemp = DateTime.Parse(drTemp["dealdate"].ToString());
                }

                drTemp["dealdate2"] = dtTemp.ToString("MM") + "/" + dtTemp.ToString("dd");
                drTemp["dealmonth"] = dtTemp.ToString("MM");
            }
        }
        #endregion

        #region [ functions ]
        private void SetPrnSetting()
        {
            // Every option is reread from the per-PC configuration on each print, with the second
            // argument as the default when a key is absent; booleans are stored as the text of
            // true.ToString() or false.ToString().
            m_bchkSMS = bool.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_SMS발송", false.ToString()));
            m_bchkSeal = bool.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_도장인쇄여부", false.ToString()));
            m_iSealKInd = int.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_도장종류", "0"));
            m_bchkFreeTaxForm = bool.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_면세양식", false.ToString()));
            m_bchkSkipPreview = bool.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_미리보기생략", false.ToString()));
            m_bchkPrnSerial = bool.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_일련번호인쇄", false.ToString()));
            m_bchkPrnBookNo = bool.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_책번호인쇄", false.ToString()));
            m_bchkZeroTaxForm = bool.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_영세발행", false.ToString()));
            m_bchkCPPrn = bool.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_공급자정보인쇄", false.ToString()));
            m_bchkDamDang = bool.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_담당자인쇄", false.ToString()));
            m_bchk_Phone = bool.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_공급자", false.ToString()));
            m_bchkTaxZero = bool.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_부가세0표시", false.ToString()));
            m_bchkPrintBigo = bool.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_비고표기", false.ToString()));
            m_bchkEtaxType = bool.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_외 몇건으로 표기", false.ToString()));
            m_iPaperStyle = int.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_용지선택", "0"));
            m_dFontSize = double.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_상품명폰트", "7"));
            m_dUpMargin = double.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_위쪽여백", "0"));
            m_dLeftMargin = double.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_왼쪽여백", "0"));
            m_bDetDateExcept = bool.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_거래일자표기안함", false.ToString()));

            // The bank account key includes the logged-in office code, so each office keeps its
            // own account line.
            m_sBankAccount = GVar.ConfigPC.GetValue("세금계산서인쇄_계좌번호_" + GVar.LoginUser.OfficeCode.ToString() + "_1", "");

            // The date mode defaults to 1, and the first matching flag wins in the order blank
            // (0), as-is (1), year and month only (2); if both the blank and year-month flags are
            // True, the result is 0.
            m_iPrintDateType = 1;
            if (GVar.ConfigPC.GetValue("세금계산서인쇄_작성일자공란", false.ToString()) == true.ToString())
            {
                m_iPrintDateType = 0;
            }
            else if (GVar.ConfigPC.GetValue("세금계산서인쇄_작성일자그대로인쇄", false.ToString()) == true.ToString())
            {
                m_iPrintDateType = 1;
            }
            else if (GVar.ConfigPC.GetValue("세금계산서인쇄_작성일자년월만인쇄", false.ToString()) == true.ToString())
            {
                m_iPrintDateType = 2;
            }

            // Deal dates follow the same order: blank (0), as-is (1), month only (2), with 1 when
            // no flag is set.
            m_iDealDateType = 1;
            if (GVar.ConfigPC.GetValue("세금계산서인쇄_거래일자공란", false.ToString()) == true.ToString())
            {
                m_iDealDateType = 0;
            }
            else if (GVar.ConfigPC.GetValue("세금계산서인쇄_거래일자그대로인쇄", false.ToString()) == true.ToString())
            {
                m_iDealDateType = 1;
            }
            else if (GVar.ConfigPC.GetValue("세금계산서인쇄_거래일자월만인쇄", false.ToString()) == true.ToString())
            {
                m_iDealDateType = 2;
            }
        }

        private void PaperPrint_Double(DataTable _dtPrint1, DataTable _dtPrint2)
        {
            string sPrintName = string.Empty;

            PrintPreviewWindow diag = new PrintPreviewWindow(true);
            diag.Owner = this.Owner;


            // The Printer_ETax setting takes precedence; otherwise the default local queue is used
            // when GMod.DrivePrintYn allows it, and an empty name results when neither gives one.
            if (GMod.DrivePrintYn())
                sPrintName = new System.Printing.LocalPrintServer().DefaultPrintQueue?.FullName ?? string.Empty;

            if (J3Main.Properties.Settings.Default.Printer_ETax == "")
            {
                diag.m_PrintName = sPrintName;
            }
            else
            {
                diag.m_PrintName = J3Main.Properties.Settings.Default.Printer_ETax;
            }


            SetPrnSetting();

            // Two pages are laid out, one per table, each with one copy and the "수정 전자" label.
            diag.m_PageCount = 2;
            diag.InitializeDocument();
            diag.m_bPrintBack = true;

            // The first two characters of tax_type select the form; a code starting with "03" or
            // "04" gives kind 1 and any other code gives 0, so "0301" yields 1 and "0101" yields
            // 0.
            string sTaxtype1 = _dtPrint1.Rows[0]["tax_type"].ToString().Substring(0, 2);
            int iTaxKind1 = 0;
            if (sTaxtype1 == "03" || sTaxtype1 == "04") { iTaxKind1 = 1; }

            string sTaxtype2 = _dtPrint2.Rows[0]["tax_type"].ToString().Substring(0, 2);
            int iTaxKind2 = 0;
            if (sTaxtype2 == "03" || sTaxtype2 == "04") { iTaxKind2 = 1; }


            //바닥 출력
            for (int i = 0; i < diag.m_PageCount; i++)
            {
                // The canvas is shared by all pages, so it is cleared before each page is drawn;
                // otherwise the previous page's elements would carry over.
                diag.pageCanvas.Children.Clear();
                diag.Document.CurrentPageIndex = i;

                var page = diag.Document.CurrentPage;

                if (i == 0)
                {
                    // Page 0 is drawn from the first table and page 1 from the second, each with
                    // its own tax kind, in the order background, header, products.
                    Print_Background(diag, 1, 1, "수정 전자", iTaxKind1);    //배경 한줄만찍기 출력타입 0=세금계산서지원, 1=거래명세서, 인쇄매수, 라벨타입(출력문구), 계산서여부(0=면세만아니면 0 1=면세만 1)
                    Print_Header_Data(diag, _dtPrint1, 1, 1, iTaxKind1);     //공급자,공급받는자 정보
                    Print_Product_Data(diag, _dtPrint1, 1, 1, iTaxKind1);    //총금액,전잔금,입금,합계금액(크게적는부분)
                }
                else
                {
                    Print_Background(diag, 1, 1, "수정 전자", iTaxKind2);    //배경 한줄만찍기 출력타입 0=세금계산서지원, 1=거래명세서, 인쇄매수, 라벨타입(출력문구), 계산서여부(0=면세만아니면 0 1=면세만 1)
                    Print_Header_Data(diag, _dtPrint2, 1, 1, iTaxKind2);     //공급자,공급받는자 정보
                    Print_Product_Data(diag, _dtPrint2, 1, 1, iTaxKind2);    //총금액,전잔금,입금,합계금액(크게적는부분)
                }

                // 프린트
                diag.DrawPage();
            }

            diag.ShowDialog();

        }

        private void PaperPrint(DataTable _dtPrint, int iPrintType = 1, string _sLaBType = "")
        {
            string sPrintName = string.Empty;

            int nPageType = 1;

            PrintPreviewWindow diag = new PrintPreviewWindow(true);
            diag.Owner = this.Owner;


            if (GMod.DrivePrintYn())
                sPrintName = new System.Printing.LocalPrintServer().DefaultPrintQueue?.FullName ?? string.Empty;

            if (J3Main.Properties.Settings.Default.Printer_ETax == "")
            {
                diag.m_PrintName = sPrintName;
            }
            else
            {
                diag.m_PrintName = J3Main.Properties.Settings.Default.Printer_ETax;
            }


            SetPrnSetting();

            // A single page is drawn here; the copy layout is carried by nPageType instead of the
            // page count.
            diag.m_PageCount = 1;
            diag.InitializeDocument();
            diag.m_bPrintBack = true;

            // Print type 0 draws two copies on the page (recipient and retained, as the existing
            // comment notes), and any other type draws one; the default of 1 comes from the method
            // signature when no type is passed.
            if (iPrintType == 0)
            {
                nPageType = 2; //공급받는자 + 보관용
            }
            else
            {
                nPageType = 1;
            }

            // Only the first row's tax_type decides the form kind for the whole table, using the
            // same "03"/"04" rule as the two-page variant.
            string sTaxtype = _dtPrint.Rows[0]["tax_type"].ToString().Substring(0, 2);

            int iTaxKind = 0;
            if (sTaxtype == "03" || sTaxtype == "04") { iTaxKind = 1; }


            //바닥 출력
            for (int i = 0; i < diag.m_PageCount; i++)
            {
                diag.pageCanvas.Children.Clear();
                diag.Document.CurrentPageIndex = i;

                var page = diag.Document.CurrentPage;

                // The label, print type and copy layout pass unchanged to all three drawing calls,
                // so they must agree with the kind chosen from tax_type.
                Print_Background(diag, iPrintType, nPageType, _sLaBType, iTaxKind);    //배경 한줄만찍기 출력타입 0=세금계산서지원, 1=거래명세서, 인쇄매수, 라벨타입(출력문구), 계산서여부(0=면세만아니면 0 1=면세만 1)
                Print_Header_Data(diag, _dtPrint, iPrintType, nPageType, iTaxKind);     //공급자,공급받는자 정보
                Print_Product_Data(diag, _dtPrint, iPrintType, nPageType, iTaxKind);    //총금액,전잔금,입금,합계금액(크게적는부분)

                // 프린트
                diag.DrawPage();
            }

            // The preview window opens only after every page has been drawn, and the actual
            // printing is left to that window.
            diag.ShowDialog();
        }

        #endregion
    }
}

// 인쇄 미리보기: the page document that receipts, tax invoices, slips and courier labels are drawn into.
// The callers make boxes, texts, lines and pictures at millimetre positions (Border, Text, Line, Image), add
// them to Document's current page, and show the window: one page at a time, printed through WPF's PrintDialog,
// or captured to PDF files for e-mail. Written from its callers; the first commit has no file of it.
using System;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using J3Main.BaseClasses;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using DocPage = J3Main.BaseClasses.Page;

namespace J3Main
{
    public partial class PrintPreviewWindow : Window
    {
        /// <summary>CaptureCanvas 가 만드는 파일의 종류</summary>
        public enum PrintType { Receipt, TaxInvoice, Cancel }

        /// <summary>인쇄할 문서 (페이지마다 선, 글, 테두리, 그림)</summary>
        public Document Document { get; } = new Document();

        /// <summary>인쇄할 프린터 (FullName, 없으면 기본 프린터)</summary>
        public string m_PrintName = string.Empty;
        /// <summary>InitializeDocument 가 만들 페이지 수</summary>
        public int m_PageCount = 0;
        /// <summary>양식(선, 글)도 인쇄한다 (false: 양식이 인쇄된 용지에 자료만)</summary>
        public bool m_bPrintBack = false;
        /// <summary>미리보기 없이 바로 인쇄</summary>
        public bool m_bPreviewSkip = false;
        /// <summary>인쇄 매수</summary>
        public int m_iPrintSheetCount = 1;
        public PageOrientation m_PageOrientation = PageOrientation.Unknown;
        /// <summary>DocumentPaginatorEx 로 인쇄</summary>
        public bool m_bDocumentPaginatorExYn = false;

        /// <summary>인쇄 대신 메일: 인쇄 단추가 페이지를 PDF 로 만든다 (m_sEmailPdfPaths)</summary>
        public bool m_sendMail = false;
        /// <summary>메일로 보내는 것이 세금계산서</summary>
        public bool m_bTaxSendMail = false;
        /// <summary>PDF 파일마다 거래처명</summary>
        public string[] m_sEmail_CustNames = null;
        /// <summary>PDF 파일마다 페이지 수 (null: 한 파일)</summary>
        public int[] m_iEmail_Pages = null;
        /// <summary>연속인쇄에서 메일에 넣을 페이지 (첫 벌만)</summary>
        public int[] m_iContinue_Email_Pages = null;
        public string[] m_sEmailPdfPaths = null;
        /// <summary>발송 서비스 계정 (메일 보내기 전 로그인)</summary>
        public long m_nCurPoint = 0;
        public bool m_bFixedPoint = false;
        public string m_sExprieDate = string.Empty, m_sPtUserID = string.Empty, m_sPtUserName = string.Empty;

        // Set by the callers for what the window did beyond preview, print and mail: the fax share (btnShare_Click:
        // m_sFaxno, m_sCustName, m_bFaxyn, m_bizmode, m_sTableName/m_sColName and the documents' m_sBizmoashot_*), the
        // invoice-reprint and e-tax preview modes and a printer-font switch. No file of the first commit shows the
        // handling of the modes and the font switch, so they are only kept as given.
        public bool m_bAllalorInvoicePrintYn = false, m_bEtaxPreviewYn = false, m_bRcptPrint = false, m_bFaxyn = false, m_bPrintFontChange = false;
        public BizMode m_bizmode;
        public string m_sCustName, m_sFaxno, m_iCcode, m_sTableName, m_sColName;
        public int m_iMidx;
        public string[] m_sBizmoashot_Midx;
        public int[] m_sBizmoashot_Pages, m_sBizmoashot_gubun;

        /// <param name="_isPreview">every caller passes true: the window is the print preview</param>
        public PrintPreviewWindow(bool _isPreview)
        {
            InitializeComponent();
            SetPaperSize();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (Document.PageCount > 0)
            {
                Document.CurrentPageIndex = 0;
                DrawPage();
            }
            if (m_bPreviewSkip)
            {
                PrintOut();
            }
        }

        #region 문서

        /// <summary>
        /// m_PageCount 만큼 빈 페이지로 문서를 새로 만든다 (the callers set m_PageCount first).
        /// </summary>
        public void InitializeDocument()
        {
            Document.ClearAllPages();
            for (int i = 0; i < m_PageCount; i++)
            {
                Document.AddPage(i);
            }
            Document.CurrentPageIndex = 0;
            pageCanvas.Children.Clear();
            SetPaperSize();
        }

        /// <summary>
        /// 현재 페이지를 미리보기 캔버스에 그린다.
        /// </summary>
        public void DrawPage()
        {
            FillCanvas(pageCanvas, Document.CurrentPage, true);
            pageSpinner.Text = (Document.CurrentPageIndex + 1).ToString();
            lblPageCount.Text = "/ " + Document.PageCount;
        }

        /// <summary>A4 (가로 인쇄면 눕혀서)</summary>
        private void SetPaperSize()
        {
            bool landscape = m_PageOrientation == PageOrientation.Landscape || m_PageOrientation == PageOrientation.ReverseLandscape;
            pageCanvas.Width = Mm2Pixel(landscape ? 297 : 210);
            pageCanvas.Height = Mm2Pixel(landscape ? 210 : 297);
        }

        /// <summary>
        /// 페이지의 선, 글(양식), 테두리, 그림(자료)을 캔버스에 놓는다. An element has one parent, so it is taken
        /// off the canvas that showed it before.
        /// </summary>
        private static void FillCanvas(Canvas _canvas, DocPage _page, bool _withForm)
        {
            _canvas.Children.Clear();
            if (_withForm)
            {
                foreach (CanvasObjectLine line in _page._CanvasLineList) Adopt(_canvas, line.lineObj);
                foreach (CanvasObjectText text in _page._CanvasTextList) Adopt(_canvas, text.textObj);
            }
            foreach (CanvasObjectBorder border in _page._CanvasBorderList) Adopt(_canvas, border.BorderObj);
            foreach (CanvasObjectImage image in _page._CanvasImageList) Adopt(_canvas, image.ImageObj);
        }

        private static void Adopt(Canvas _canvas, FrameworkElement _element)
        {
            (_element.Parent as Panel)?.Children.Remove(_element);
            _canvas.Children.Add(_element);
        }

        /// <summary>
        /// 인쇄, 저장용 페이지: 미리보기와 같은 크기의 캔버스에 페이지를 놓고 배치한다.
        /// </summary>
        private Canvas BuildPage(int _index, bool _withForm)
        {
            Canvas canvas = new Canvas { Width = pageCanvas.Width, Height = pageCanvas.Height, Background = Brushes.White };
            FillCanvas(canvas, Document.GetPageAt(_index), _withForm);
            Size size = new Size(canvas.Width, canvas.Height);
            canvas.Measure(size);
            canvas.Arrange(new Rect(size));
            canvas.UpdateLayout();
            return canvas;
        }

        #endregion

        #region 그리기 (mm 단위)

        /// <summary>96 dpi 화면 단위로 (1 inch = 25.4 mm)</summary>
        public static double Mm2Pixel(double _mm)
        {
            return _mm * 96 / 25.4;
        }

        /// <summary>
        /// 글 상자. With isImage the box shows a picture instead of the text: the image passed, else the signature
        /// of signNidx (sign_img), else the file whose path is the text. A frame is drawn only on the sides asked
        /// for (borderLeft/Top/Right/Bottom, when borderVisible); fill paints the box in the colour (a bar or rule).
        /// wrap lets the text take several lines; padLeft/padRight are millimetres.
        /// </summary>
        public System.Windows.Controls.Border Border(double left, double up, double width, double height, string text, Color foreColor, double fontSize,
            TextAlignment textAlignment, bool bold = false, bool isImage = false, bool fill = false, bool wrap = true, bool borderVisible = true,
            string fontFamily = "", VerticalAlignment verticalAlignment = VerticalAlignment.Center, double padLeft = 0, double padRight = 0,
            string signNidx = "0", bool borderLeft = false, bool borderTop = false, bool borderRight = false, bool borderBottom = false,
            System.Drawing.Image image = null)
        {
            SolidColorBrush brush = new SolidColorBrush(foreColor);
            System.Windows.Controls.Border box = new System.Windows.Controls.Border
            {
                Width = Mm2Pixel(width),
                Height = Mm2Pixel(height),
                Padding = new Thickness(Mm2Pixel(padLeft), 0, Mm2Pixel(padRight), 0),
                BorderBrush = brush,
                BorderThickness = borderVisible ? new Thickness(borderLeft ? 1 : 0, borderTop ? 1 : 0, borderRight ? 1 : 0, borderBottom ? 1 : 0) : new Thickness(0),
                Background = fill ? brush : null,
            };
            Canvas.SetLeft(box, Mm2Pixel(left));
            Canvas.SetTop(box, Mm2Pixel(up));

            if (isImage)
            {
                ImageSource source = image != null ? ToBitmap(image) : signNidx != "0" ? SignImage(signNidx) : File.Exists(text) ? LoadBitmap(text) : null;
                box.Child = new System.Windows.Controls.Image { Source = source, VerticalAlignment = verticalAlignment };
            }
            else
            {
                box.Child = NewTextBlock(text, foreColor, fontSize, bold, fontFamily, textAlignment, verticalAlignment, wrap);
            }
            return box;
        }

        /// <summary>글 (x, y 에서 시작)</summary>
        public TextBlock Text(double x, double y, string text, Color color, double fontSize = 10, bool bold = false, string fontFamily = "")
        {
            TextBlock block = NewTextBlock(text, color, fontSize, bold, fontFamily, TextAlignment.Left, VerticalAlignment.Top, false);
            Canvas.SetLeft(block, Mm2Pixel(x));
            Canvas.SetTop(block, Mm2Pixel(y));
            return block;
        }

        /// <summary>선 (thickness: 화면 단위, dotted: 점선)</summary>
        public System.Windows.Shapes.Line Line(double x1, double y1, double x2, double y2, Color color, double thickness = 1, bool dotted = false)
        {
            System.Windows.Shapes.Line line = new System.Windows.Shapes.Line
            {
                X1 = Mm2Pixel(x1),
                Y1 = Mm2Pixel(y1),
                X2 = Mm2Pixel(x2),
                Y2 = Mm2Pixel(y2),
                Stroke = new SolidColorBrush(color),
                StrokeThickness = thickness,
            };
            if (dotted)
            {
                line.StrokeDashArray = new DoubleCollection { 1, 2 };
            }
            return line;
        }

        /// <summary>
        /// 그림 파일 (바코드, 워터마크, 상품 그림), fitted into the box. The callers pass it the arguments of a
        /// picture Border; the colour, font and frame ones mean nothing to a picture.
        /// </summary>
        public System.Windows.Controls.Image Image(double left, double up, double width, double height, string path, Color foreColor, double fontSize,
            TextAlignment textAlignment, bool bold, bool isImage, bool fill, bool wrap, bool borderVisible)
        {
            System.Windows.Controls.Image picture = new System.Windows.Controls.Image
            {
                Width = Mm2Pixel(width),
                Height = Mm2Pixel(height),
                Source = File.Exists(path) ? LoadBitmap(path) : null,
            };
            Canvas.SetLeft(picture, Mm2Pixel(left));
            Canvas.SetTop(picture, Mm2Pixel(up));
            return picture;
        }

        private static TextBlock NewTextBlock(string _text, Color _color, double _fontSize, bool _bold, string _fontFamily,
            TextAlignment _alignment, VerticalAlignment _verticalAlignment, bool _wrap)
        {
            TextBlock block = new TextBlock
            {
                Text = _text ?? string.Empty,
                Foreground = new SolidColorBrush(_color),
                FontSize = _fontSize,
                FontWeight = _bold ? FontWeights.Bold : FontWeights.Normal,
                TextAlignment = _alignment,
                VerticalAlignment = _verticalAlignment,
                TextWrapping = _wrap ? TextWrapping.Wrap : TextWrapping.NoWrap,
            };
            if (!string.IsNullOrEmpty(_fontFamily))
            {
                block.FontFamily = new FontFamily(_fontFamily);
            }
            return block;
        }

        private static BitmapImage LoadBitmap(string _path)
        {
            using (FileStream stream = File.OpenRead(_path))
            {
                return LoadBitmap(stream);
            }
        }

        /// <summary>Read at once, so that a barcode file written again for the next label is not held open.</summary>
        private static BitmapImage LoadBitmap(Stream _stream)
        {
            BitmapImage bitmap = new BitmapImage();
            bitmap.BeginInit();
            bitmap.CacheOption = BitmapCacheOption.OnLoad;
            bitmap.StreamSource = _stream;
            bitmap.EndInit();
            bitmap.Freeze();
            return bitmap;
        }

        private static BitmapImage ToBitmap(System.Drawing.Image _image)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                _image.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                stream.Position = 0;
                return LoadBitmap(stream);
            }
        }

        /// <summary>사인 이미지: sign_img.sign keeps the BMP as text, taken here as Base64.</summary>
        private static BitmapImage SignImage(string _signNidx)
        {
            object sign = GVar.Db.ExecuteScalarObject("SELECT sign FROM sign_img WHERE nidx = @nidx",
                new DbParameter[] { GVar.Db.CreateDbParameter("@nidx", _signNidx) });
            if (sign == null || sign is DBNull)
            {
                return null;
            }
            using (MemoryStream stream = new MemoryStream(Convert.FromBase64String(sign.ToString())))
            {
                return LoadBitmap(stream);
            }
        }

        /// <summary>
        /// 천단위 쉼표: "1234567.5" → "1,234,567.5" (the decimals are kept as written).
        /// </summary>
        public string SetComma(string argNum)
        {
            if (argNum.Contains("."))
            {
                string[] parts = argNum.Split('.');
                return string.Format("{0:#,0}.{1}", double.Parse(parts[0]), parts[1]);
            }
            return string.Format("{0:#,0}", double.Parse(argNum));
        }

        #endregion

        #region 인쇄, 저장

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            PrintOut();
        }

        /// <summary>
        /// 공유 (웹팩스): 발송 서비스에 로그인하고 받는 번호를 물은 뒤, 문서마다 (m_sBizmoashot_Midx, _Pages, _gubun; 없으면
        /// 한 문서 m_iMidx, 구분 1) PDF 를 만들어 BizMoa 로 보내고, bizmoashot 행을 적어 m_sTableName 의 그 문서
        /// (m_sColName)에 bizmoa_code 로 잇는다 (SaleOrderSaveUC.InvoiceAndShare 의 팩스 전송처럼).
        /// </summary>
        private void btnShare_Click(object sender, RoutedEventArgs e)
        {
            if (m_bFaxyn && MjLib.MsgBox.ShowYesNo("이미 전송한 내역입니다. 재전송하시겠습니까?", "확인", false) == MessageBoxResult.No)
                return;

            EmailLoginWindow loginWindow = new EmailLoginWindow();
            loginWindow.Owner = this;
            loginWindow.m_bChkLogin = true;
            loginWindow.Title = "웹팩스 발송 서비스 로그인";
            loginWindow.dpNoticeCS.Visibility = Visibility.Hidden;
            loginWindow.lbNotice1.Content = "웹팩스 발송 서비스 도입 문의";
            loginWindow.chkAutoLogin.Visibility = Visibility.Visible;
            loginWindow.m_bFax = true;
            if (loginWindow.ShowDialog() != true)
                return;
            m_nCurPoint = loginWindow.m_nCurPoint;
            m_bFixedPoint = loginWindow.m_bFixedPoint;
            m_sExprieDate = loginWindow.m_sExprieDate;
            m_sPtUserID = loginWindow.m_sPtUserID;
            m_sPtUserName = loginWindow.m_sPtUserName;

            MjWpfForms.PhpBridge.PhpBridgeDialog.GetCurTotalPoint(this, m_sPtUserID, out m_nCurPoint, false);

            MjWpfForms.BizMoashotWindow win = new MjWpfForms.BizMoashotWindow(GVar.ConfigDB, "", m_sFaxno, m_sCustName, 0);
            win.Owner = this;
            win.m_nCurPoint = m_nCurPoint;
            win.m_bFixedPoint = m_bFixedPoint;
            win.m_sExprieDate = m_sExprieDate;
            win.m_sPtUserID = m_sPtUserID;
            win.m_sPtUserName = m_sPtUserName;
            if (win.ShowDialog() != true)
                return;

            string[] midxs = m_sBizmoashot_Midx ?? new[] { m_iMidx.ToString() };
            int[] pages = m_sBizmoashot_Pages ?? new[] { Document.PageCount };
            string[] files = CaptureCanvas(PrintType.Receipt, pages, midxs.Select(x => m_sCustName).ToArray());

            string sUnitPrice;
            if (MjWpfForms.PhpBridge.PhpBridgeDialog.GetPrice(this, m_sPtUserID, 6, out sUnitPrice, false) == false)
            {
                MessageBox.Show("팩스 서비스 정보를 확인할 수 없습니다.", "확인");
                return;
            }
            double dUnitPoint = double.Parse(sUnitPrice.Split(',')[0]);
            if (m_bFixedPoint == false && m_nCurPoint < dUnitPoint * pages.Sum())
            {
                MessageBox.Show("잔여포인트가 부족해서 팩스를 보낼 수 없습니다." + "잔여 포인트: " + m_nCurPoint.ToString() + "\n\n필요 포인트:" + (dUnitPoint * pages.Sum()).ToString(), "확인");
                return;
            }

            MjWpfForms.ProgressDialog pdlgSend = new MjWpfForms.ProgressDialog();
            pdlgSend.Show(this, "팩스 접수중입니다.", (double)files.Length);
            for (int j = 0; j < files.Length; j++)
            {
                double dUsePoint = dUnitPoint * pages[j];
                GVar.Db.ExecuteNonQuery("INSERT INTO bizmoashot (gubun, biztype, midx, type, faxno, data_creator, data_created, usepoint) VALUES (@gubun, @biztype, @midx, 1, @faxno, @creator, NOW(), @usepoint)",
                    new DbParameter[] { GVar.Db.CreateDbParameter("@gubun", m_sBizmoashot_gubun != null ? m_sBizmoashot_gubun[j] : 1), GVar.Db.CreateDbParameter("@biztype", (int)m_bizmode),
                        GVar.Db.CreateDbParameter("@midx", midxs[j]), GVar.Db.CreateDbParameter("@faxno", win.m_ToTel), GVar.Db.CreateDbParameter("@creator", GVar.LoginUser.UserCode),
                        GVar.Db.CreateDbParameter("@usepoint", dUsePoint) });
                int iLastId = GVar.Db.GetLastInsertID();
                GVar.Db.ExecuteNonQuery(string.Format("UPDATE {0} SET bizmoa_code = @code WHERE {1} = @midx", m_sTableName, m_sColName),
                    new DbParameter[] { GVar.Db.CreateDbParameter("@code", iLastId), GVar.Db.CreateDbParameter("@midx", midxs[j]) });

                int iRet;
                if (GVar.is64Bit)
                    iRet = CallaVel.BaseClasses.BizMoashot.MoashotSendFAX_64("YOUR_BIZMOA_ID", MjLib.Crypto.DecryptAES128(GVar.BIZMOA_PW, GVar.CRYPT_KEY),
                         win.m_FromTel, win.m_ToTel, files[j], GVar.Db.DbUser + "__" + iLastId, m_sPtUserID, "");
                else
                    iRet = CallaVel.BaseClasses.BizMoashot.MoashotSendFAX("YOUR_BIZMOA_ID", MjLib.Crypto.DecryptAES128(GVar.BIZMOA_PW, GVar.CRYPT_KEY),
                         win.m_FromTel, win.m_ToTel, files[j], GVar.Db.DbUser + "__" + iLastId, m_sPtUserID, "");

                if (iRet == 0)
                {
                    string sComplete;
                    if (MjWpfForms.PhpBridge.PhpBridgeDialog.UseTotalPointSave(this, m_sPtUserID, dUsePoint, 6, iLastId.ToString(), m_sCustName + " " + win.m_ToTel + " 거래명세표", out sComplete, false) == false)
                    {
                        MessageBox.Show("통합포인트 차감시 오류가 발생하였습니다.", Properties.Resources.Str01055);
                        GVar.Db.ExecuteNonQuery("UPDATE bizmoashot SET refund_yn = 1 WHERE code = " + iLastId);
                        pdlgSend.Close();
                        return;
                    }
                    GVar.Db.ExecuteNonQuery("UPDATE bizmoashot SET titlename = @title WHERE code = " + iLastId,
                        new DbParameter[] { GVar.Db.CreateDbParameter("@title", m_sPtUserID + "__" + iLastId) });
                }
                else
                {
                    GVar.Db.ExecuteNonQuery("UPDATE bizmoashot SET result = 2, refund_yn = 1 WHERE code = " + iLastId);
                }
                pdlgSend.Increase();
            }
            pdlgSend.Close();
            MessageBox.Show("팩스 접수가 완료되었습니다.", "확인");
        }

        /// <summary>
        /// 인쇄 (메일이면 발송 서비스에 로그인하고 PDF 로 만든다: the caller attaches m_sEmailPdfPaths).
        /// </summary>
        private void PrintOut()
        {
            if (m_sendMail)
            {
                EmailLoginWindow login = new EmailLoginWindow { Owner = this, m_bChkLogin = true };
                if (login.ShowDialog() != true)
                {
                    return;
                }
                m_nCurPoint = login.m_nCurPoint;
                m_bFixedPoint = login.m_bFixedPoint;
                m_sExprieDate = login.m_sExprieDate;
                m_sPtUserID = login.m_sPtUserID;
                m_sPtUserName = login.m_sPtUserName;
                m_sEmailPdfPaths = CaptureCanvas(m_bTaxSendMail ? PrintType.TaxInvoice : PrintType.Receipt, m_iEmail_Pages, m_sEmail_CustNames);
            }
            else
            {
                Print();
            }
            DialogResult = true;
        }

        private void Print()
        {
            PrintDialog dialog = new PrintDialog();
            PrintQueue queue = string.IsNullOrEmpty(m_PrintName) ? null : new LocalPrintServer()
                .GetPrintQueues(new[] { EnumeratedPrintQueueTypes.Local, EnumeratedPrintQueueTypes.Connections })
                .FirstOrDefault(q => q.FullName == m_PrintName);
            if (queue != null)
            {
                dialog.PrintQueue = queue;
            }
            if (m_PageOrientation != PageOrientation.Unknown)
            {
                dialog.PrintTicket.PageOrientation = m_PageOrientation;
            }
            // 연속인쇄: the layout already holds every copy (m_iContinue_Email_Pages set), so one copy of the document
            dialog.PrintTicket.CopyCount = m_iContinue_Email_Pages != null ? 1 : Math.Max(1, m_iPrintSheetCount);

            Size size = new Size(dialog.PrintableAreaWidth, dialog.PrintableAreaHeight);
            DocumentPaginator paginator = m_bDocumentPaginatorExYn
                ? new CallaVel.BaseClasses.DocumentPaginatorEx(this, Document, new PageRange(1, Document.PageCount), size, m_bPrintBack)
                : new PagePaginator(this, size);
            dialog.PrintDocument(paginator, Title);
        }

        /// <summary>페이지마다 캔버스 (양식은 m_bPrintBack 일 때만)</summary>
        private class PagePaginator : DocumentPaginator
        {
            private readonly PrintPreviewWindow m_wnd;
            private Size m_size;

            public PagePaginator(PrintPreviewWindow _wnd, Size _size)
            {
                m_wnd = _wnd;
                m_size = _size;
            }

            public override DocumentPage GetPage(int pageNumber)
            {
                return new DocumentPage(m_wnd.BuildPage(pageNumber, m_wnd.m_bPrintBack), m_size, new Rect(m_size), new Rect(m_size));
            }

            public override bool IsPageCountValid => true;
            public override int PageCount => m_wnd.Document.PageCount;
            public override Size PageSize { get => m_size; set => m_size = value; }
            public override IDocumentPaginatorSource Source => null;
        }

        /// <summary>
        /// 페이지를 PDF 로 저장한다 (실행 폴더의 ExpBillPrint). One file per entry of _pageCounts (null: one file of
        /// all pages), named after the kind and _custNames; continuous printing mails only the first copy's pages.
        /// </summary>
        /// <returns>the file paths; one empty path when the files cannot be written</returns>
        public string[] CaptureCanvas(PrintType _type, int[] _pageCounts, string[] _custNames)
        {
            int[] pages = m_iContinue_Email_Pages ?? Enumerable.Range(0, Document.PageCount).ToArray();
            int[] counts = _pageCounts ?? new[] { pages.Length };
            string kind = _type == PrintType.Receipt ? "거래명세표" : _type == PrintType.TaxInvoice ? "세금계산서" : "세금계산서_취소";
            string[] paths = new string[counts.Length];
            try
            {
                string folder = AppDomain.CurrentDomain.BaseDirectory + "ExpBillPrint";
                Directory.CreateDirectory(folder);
                int next = 0;
                for (int f = 0; f < counts.Length; f++)
                {
                    string name = _custNames != null && f < _custNames.Length ? _custNames[f] : string.Empty;
                    name = string.Concat(name.Split(Path.GetInvalidFileNameChars()));
                    paths[f] = Path.Combine(folder, string.Format("{0}_{1}_{2:yyMMdd_HHmmss}_{3}.pdf", kind, name, DateTime.Now, f + 1));
                    using (PdfDocument pdf = new PdfDocument())
                    {
                        for (int i = 0; i < counts[f] && next < pages.Length; i++, next++)
                        {
                            AddPdfPage(pdf, BuildPage(pages[next], true));
                        }
                        pdf.Save(paths[f]);
                    }
                }
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                return new[] { string.Empty };
            }
            return paths;
        }

        /// <summary>캔버스를 두 배 해상도 그림으로 찍어 같은 크기의 PDF 페이지에 넣는다.</summary>
        private static void AddPdfPage(PdfDocument _pdf, Canvas _canvas)
        {
            RenderTargetBitmap bitmap = new RenderTargetBitmap((int)(_canvas.Width * 2), (int)(_canvas.Height * 2), 192, 192, PixelFormats.Pbgra32);
            bitmap.Render(_canvas);
            PngBitmapEncoder encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            using (MemoryStream stream = new MemoryStream())
            {
                encoder.Save(stream);
                stream.Position = 0;
                PdfPage page = _pdf.AddPage();
                page.Width = XUnit.FromPoint(_canvas.Width * 72 / 96);
                page.Height = XUnit.FromPoint(_canvas.Height * 72 / 96);
                using (XGraphics gfx = XGraphics.FromPdfPage(page))
                using (XImage picture = XImage.FromStream(stream))
                {
                    gfx.DrawImage(picture, 0, 0, page.Width.Point, page.Height.Point);
                }
            }
        }

        #endregion

        #region 페이지 이동

        private void btnPrev_Click(object sender, RoutedEventArgs e)
        {
            if (Document.CurrentPageIndex > 0)
            {
                Document.CurrentPageIndex--;
                DrawPage();
            }
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            if (Document.CurrentPageIndex < Document.PageCount - 1)
            {
                Document.CurrentPageIndex++;
                DrawPage();
            }
        }

        #endregion
    }
}

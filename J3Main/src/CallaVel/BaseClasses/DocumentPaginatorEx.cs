/*
 * Renders a chosen page range of a document into WPF DocumentPages for printing. The constructor
 * fixes a zero-based window of pages, and PageCount reports its size. GetPage maps each requested
 * page into that window and makes it the document's current page. It then draws the page's
 * optional background lines and text, its bordered boxes with wrapped inner text and images, its
 * placed images, and finally up to four seal images taken from the preview window. A scale factor
 * from the print setting decides when text must wrap.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using J3Main;
using Document = J3Main.BaseClasses.Document;
using Page = J3Main.BaseClasses.Page;

namespace CallaVel.BaseClasses
{
    public class DocumentPaginatorEx : DocumentPaginator
    {
        private Document document;
        private int m_startIndex;
        private int m_endIndex;
        private Size pageSize;
        private bool m_bPrintBack;
        /// <summary>
        /// The preview window supplies the frame used to position images, plus the seal controls
        /// drawn on every page.
        /// </summary>
        private PrintPreviewWindow PrintWindow;
        public DocumentPaginatorEx(PrintPreviewWindow _PrintWindow, Document _document, PageRange _PageRange, Size _pageSize, bool _bPrintBack)
        {
            // PageRange is one-based; subtracting 1 gives zero-based indexes into the document.
            m_startIndex = _PageRange.PageFrom - 1;
            m_endIndex = _PageRange.PageTo - 1;
            PrintWindow = _PrintWindow;

            document = _document;
            pageSize = _pageSize;
            m_bPrintBack = _bPrintBack;

            // Clamps the end to the last page. Example: PageFrom 3 and PageTo 10 on a 5-page
            // document give start 2 and end min(9, 4) = 4, so three pages print.
            m_endIndex = Math.Min(m_endIndex, document.PageCount - 1);
        }

        public override DocumentPage GetPage(int pageNumber)
        {
            // pageNumber counts from 0 inside the range, so page 0 is document page m_startIndex.
            int iPageIndex = pageNumber + m_startIndex;


            if (iPageIndex < 0 || iPageIndex >= document.PageCount)
            {
                // An out-of-range request gets a blank page of the configured size instead of an
                // exception.
                return new DocumentPage(new DrawingVisual(), pageSize, new Rect(pageSize), new Rect(pageSize));
            }

            // Changing the document's current page is a side effect; after printing, the document
            // is left on the last page rendered.
            document.CurrentPageIndex = iPageIndex;
            Page page = document.CurrentPage;

            var visual = new DrawingVisual();
            using (DrawingContext dc = visual.RenderOpen())
            {
                // Ruled lines and static text are drawn only when m_bPrintBack is set; boxes,
                // images and seals are drawn in either case.
                if (m_bPrintBack)
                {
                    foreach (var line in page._CanvasLineList)
                        dc.DrawLine(line.Pen, line.StartPoint, line.EndPoint);

                    foreach (var text in page._CanvasTextList)
                        dc.DrawText(text.FormattedText, text.Position_Text);
                }

                // Each box's rectangle is drawn before its text and image, so those appear on top
                // of its fill.
                foreach (var border in page._CanvasBorderList)
                {
                    dc.DrawRectangle(border.Brush, border.Pen, border.Rect);

                    // The print setting is read as an int and divided by 96. Example: a setting of
                    // 192 gives 2.0, so a 100-wide box accepts text up to 200 wide before
                    // wrapping.
                    double dScale = (int)Properties.Settings.Default.PrintControl / 96.0;

                    if (border.InnerText != null)
                    {
                        var formattedText = border.InnerText.FormattedText;     // ★ 이미 포맷 지정된 텍스트

                        double canvasInnerWidth = border.Rect.Width * dScale;
                        string textStr = border.InnerText.FormattedText.Text;
                        Typeface typeface = border.InnerText.Typeface;        // ★ 포맷에서 가져옴
                        double fontSize = border.InnerText.FontSize;          // ★ 포맷에서 가져옴
                        Brush foreground = border.InnerText.Foreground;       // ★ 포맷에서 가져옴

                        // Text that fits is drawn as one line, centred vertically in the box, with
                        // x starting from the text's own stored position.
                        if (formattedText.Width <= canvasInnerWidth)
                        {
                            double drawX = border.InnerText.Position.X;
                            double drawY = border.Rect.Y + (border.Rect.Height - border.InnerText.FormattedText.Height) / 2;

                            // The measured width is scaled by the same factor before the centre or
                            // right offset is taken from the box width.
                            double lineWidth = border.InnerText.FormattedText.Width * dScale;

                            if (border.InnerText.Alignment == TextAlignment.Center)
                            {
                                drawX += (border.Rect.Width - lineWidth) / 2;
                            }
                            else if (border.InnerText.Alignment == TextAlignment.Right)
                            {
                                drawX += border.Rect.Width - lineWidth;
                            }

                            dc.DrawText(formattedText, new Point(drawX, drawY));
                        }
                        else
                        {
                            // Otherwise the text is wrapped greedily on single spaces. Words join
                            // the current line while its measured width still fits, and a word
                            // that would overflow starts a new line. A single word wider than the
                            // box still becomes a line of its own and is never broken.
                            var wrappedLines = new List<string>();
                            var tokens = textStr.Split(' ');
                            string currentLine = "";

                            foreach (var word in tokens)
                            {
                                string testLine = string.IsNullOrEmpty(currentLine) ? word : currentLine + " " + word;

                                // 토막 줄바꿈 예상 폭
                                var testFT = new FormattedText(
                                    testLine,
                                    System.Globalization.CultureInfo.CurrentCulture,
                                    FlowDirection.LeftToRight,
                                    typeface,
                                    fontSize,
                                    foreground,
                                    null,
                                    dScale >= 1 ? TextFormattingMode.Display : TextFormattingMode.Ideal
                                );

                                // Lines are measured with Display formatting when the scale is at
                                // least 1 and Ideal otherwise, the same mode used to draw them, so
                                // measured and drawn widths agree.
                                if (testFT.Width <= canvasInnerWidth)
                                {
                                    currentLine = testLine;
                                }
                                else
                                {
                                    if (!string.IsNullOrEmpty(currentLine))
                                        wrappedLines.Add(currentLine);
                                    currentLine = word;
                                }
                            }

                            if (!string.IsNullOrEmpty(currentLine))
                                wrappedLines.Add(currentLine);

                            // Every line advances by the height of the original unwrapped text,
                            // and the block is centred vertically. Example: 3 lines of height 20
                            // in a box at Y 10 with height 100 give a total of 60 and a first line
                            // at 10 + 20 = 30.
                            double lineHeight = formattedText.Height;
                            double totalHeight = lineHeight * wrappedLines.Count;
                            double startY = border.Rect.Y + (border.Rect.Height - totalHeight) / 2;

                            foreach (var lineStr in wrappedLines)
                            {
                                var ft = new FormattedText(
                                    lineStr,
                                    System.Globalization.CultureInfo.CurrentCulture,
                                    FlowDirection.LeftToRight,
                                    typeface, fontSize, foreground,
                                    null,
                                    dScale >= 1 ? TextFormattingMode.Display : TextFormattingMode.Ideal
                                );

                                // Wrapped lines start from the box's left edge, not the text's
                                // stored position. They then shift by the unscaled line width for
                                // centre or right alignment.
                                double drawX = border.Rect.X;
                                if (border.InnerText.Alignment == TextAlignment.Center)
                                {
                                    drawX += (border.Rect.Width - ft.Width) / 2;
                                }
                                else if (border.InnerText.Alignment == TextAlignment.Right)
                                {
                                    drawX += border.Rect.Width - ft.Width;
                                }
                                dc.DrawText(ft, new Point(drawX, startY));
                                startY += lineHeight;
                            }
                        }
                    }

                    if (border.InnerImage != null)
                    {
                        Rect imgRect = border.Rect;
                        // The inner image is stretched to fill the whole box rectangle.
                        dc.DrawImage(border.InnerImage.ImageSource, imgRect);
                    }
                }


                foreach (var img in page._CanvasImageList)
                {
                    // The position comes from where the live image control sits relative to the
                    // preview frame. The control must therefore be in the frame's visual tree, or
                    // TransformToAncestor throws InvalidOperationException.
                    var imgPos = img.ImageObj.TransformToAncestor(PrintWindow.PageFrame).Transform(new Point(0, 0));
                    double w = img.ImageObj.ActualWidth;
                    double h = img.ImageObj.ActualHeight;

                    // When the control has not been laid out, the size falls back to the bitmap's
                    // pixels divided by its DPI over the print setting. Example: 300 pixels at 96
                    // DPI give 300 with a setting of 96, and 600 with a setting of 192.
                    if (w <= 0 || h <= 0)
                    {
                        if (img.ImageSource is BitmapSource bmpSource)
                        {
                            double dpiScale = bmpSource.DpiX / (int)Properties.Settings.Default.PrintControl;
                            double dpiScaleY = bmpSource.DpiY / (int)Properties.Settings.Default.PrintControl;

                            w = bmpSource.PixelWidth / dpiScale;
                            h = bmpSource.PixelHeight / dpiScaleY;
                        }
                    }

                    var imgSize = new Size(w, h);
                    dc.DrawImage(img.ImageSource, new Rect(imgPos, imgSize));
                }

                // Seals are drawn last, so they sit above all page content on every printed page.
                AddSealIfExists(PrintWindow.imgSeal, dc, "imgSeal");
                AddSealIfExists(PrintWindow.imgSeal2, dc, "imgSeal2");
                AddSealIfExists(PrintWindow.imgSeal3, dc, "imgSeal3");
                AddSealIfExists(PrintWindow.imgSeal4, dc, "imgSeal4");
            }

            return new DocumentPage(visual, pageSize, new Rect(pageSize), new Rect(pageSize));
        }

        /// <summary>
        /// Draws one seal at its TranslateTransform offset when it has one, and otherwise at its
        /// Canvas.Left and Canvas.Top. When its width or height is not positive, it uses the same
        /// DPI fallback as page images.
        /// </summary>
        private void AddSealIfExists(Image sealImage, DrawingContext dc,string sName)
        {
            if (sealImage != null && sealImage.Source != null)
            {
                Point point;
                if (sealImage.RenderTransform is TranslateTransform tt)
                    point = new Point(tt.X, tt.Y);
                else
                    point = new Point(
                        Canvas.GetLeft(sealImage),
                        Canvas.GetTop(sealImage));

                double w = sealImage.Width;
                double h = sealImage.Height;

                if (w <= 0 || h <= 0)
                {
                    if (sealImage.Source is BitmapSource bmpSource)
                    {
                        double dpiScale = bmpSource.DpiX / (int)Properties.Settings.Default.PrintControl;
                        double dpiScaleY = bmpSource.DpiY / (int)Properties.Settings.Default.PrintControl;
                        w = bmpSource.PixelWidth / dpiScale;
                        h = bmpSource.PixelHeight / dpiScaleY;
                    }
                }
                var size = new Size(w, h);
                dc.DrawImage(sealImage.Source, new Rect(point, size));
            }

        }

        /// <summary>
        /// The count is known from the constructor, so the print system need not paginate ahead.
        /// </summary>
        public override bool IsPageCountValid => true;
        public override int PageCount
        {
            get
            {
                // Returns 0 when the range starts past the last page or ends before it starts.
                // This also covers a document with no pages, where the end clamps to -1.
                if (m_startIndex > document.PageCount - 1 || m_startIndex > m_endIndex)
                {
                    return 0;
                }

                return m_endIndex - m_startIndex + 1;
            }
        }

        public override Size PageSize
        {
            get => pageSize;
            set => pageSize = value;
        }

        public override IDocumentPaginatorSource Source => null;
    }
}

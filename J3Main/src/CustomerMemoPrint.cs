/*
 * Prints a customer memo slip with a header, the print time, the logged-in user's name, the
 * customer name and the memo text, one row per memo line. The CustomerMemo_PrintType setting
 * chooses the path: 0 sends text lines to the serial printer, and 1 lays out bordered text blocks
 * on a preview window page and shows it modally. Any other value prints nothing. Both paths print
 * the same items in the same order and end with six blank lines.
 */
using System;
using System.Windows;

namespace J3Main
{
    public class CustomerMemoPrint
    {
        /// <summary>
        /// Holds the preview window of the latest type-1 print; each such call replaces it.
        /// </summary>
        PrintPreviewWindow m_wnd;

        public void Print(Window _win, string _customerName, string _memo)
        {
            string strDateTime = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
            string strUID = GVar.LoginUser.UserName;
            // Carriage returns are removed before splitting, so "a\r\nb" and "a\nb" both become
            // ["a","b"]. A trailing newline leaves an empty last line, and that line still prints.
            string[] arryMemo = _memo.Replace("\r", "").Split('\n');

            int ePrintType = Properties.Settings.Default.CustomerMemo_PrintType;
            switch (ePrintType)
            {
                case 0:
                    // Lines are sent only when the port opens, and the port is closed afterwards
                    // whether it opened or not.
                    if (BaseClasses.ModSerialPrint.OpenPortSerial(true, 1) == true)
                    {
                        BaseClasses.ModSerialPrint.PrintInit();
                        BaseClasses.ModSerialPrint.PrintDrawText(" ".PadLeft(41, ' '), true, true); //첫줄 개행 제거

                        BaseClasses.ModSerialPrint.PrintDrawText("*".PadLeft(41, '*'), false, false);
                        BaseClasses.ModSerialPrint.PrintDrawText(Properties.Resources.Str01653, false, false);
                        BaseClasses.ModSerialPrint.PrintDrawText("*".PadLeft(41, '*'), false, false);

                        BaseClasses.ModSerialPrint.PrintDrawText(Properties.Resources.Str05363 + " " + strDateTime, false, false);
                        BaseClasses.ModSerialPrint.PrintDrawText(Properties.Resources.Str00239 + " " + strUID, false, false);
                        BaseClasses.ModSerialPrint.PrintDrawText(Properties.Resources.Str00032 + " " + _customerName, false, false);
                        BaseClasses.ModSerialPrint.PrintDrawText(Properties.Resources.Str02620, false, false);
                        for (int i = 0; i < arryMemo.Length; ++i)
                        {
                            BaseClasses.ModSerialPrint.PrintDrawText(arryMemo[i], false, false);
                        }

                        for (int i = 0; i < 6; ++i)
                        {
                            BaseClasses.ModSerialPrint.PrintDrawText(" ", false, false);
                        }

                        BaseClasses.ModSerialPrint.PrintEnd();
                    }
                    BaseClasses.ModSerialPrint.ClosePortSerial();
                    break;
                case 1:
                    {
                        string sPrinterName = string.Empty;
                        m_wnd = new PrintPreviewWindow(true);
                        m_wnd.Owner = _win;
                        // This uses the same printer-name fallback as the options window: the
                        // default queue name, or an empty string when GMod.DrivePrintYn() is
                        // false.
                        if (GMod.DrivePrintYn() == true)
                        {
                            sPrinterName = new System.Printing.LocalPrintServer().DefaultPrintQueue?.FullName ?? string.Empty;
                        }
                        if (Properties.Settings.Default.CustomerMemo_Printer == "")
                        {
                            m_wnd.m_PrintName = sPrinterName;
                        }
                        else
                        {
                            m_wnd.m_PrintName = Properties.Settings.Default.CustomerMemo_Printer;
                        }
                        m_wnd.m_bPreviewSkip = false;           //미리보기 표시 유무
                        m_wnd.m_PageCount = 1;
                        m_wnd.InitializeDocument();

                        // nTop is the running vertical position. It grows by each block's height,
                        // so the blocks stack without overlapping.
                        double nLeft = 3;                      //시작 X
                        double nTop = 3;                       //시작 Y
                        double nWidth = 67;                   //넓이
                        double nHeight = 5;                  //높이
                        double nMultHeight = 3.6;         //여러행일경우 높이
                        double nCount = 21;                     //한행에 입력되는 문자수
                        var color = System.Windows.Media.Colors.Black;
                        m_wnd.pageCanvas.Children.Clear();

                        m_wnd.Document.CurrentPageIndex = 0;

                        m_wnd.Document.AddBorder(
                        m_wnd.Border(nLeft, nTop, nWidth, nHeight, "*".PadLeft(41, '*'), color, 12.0, TextAlignment.Center, false, false, false, true, true, "",
                        VerticalAlignment.Center, 0, 0, "0", false, false, false, false));
                        // Header rows are 5 high, so they start at 3, 8 and 13.
                        nTop = nTop + nHeight;

                        m_wnd.Document.AddBorder(
                        m_wnd.Border(nLeft, nTop, nWidth, nHeight, Properties.Resources.Str01653, color, 12.0, TextAlignment.Center, false, false, false, true, true, "",
                        VerticalAlignment.Center, 0, 0, "0", false, false, false, false));
                        nTop = nTop + nHeight;

                        m_wnd.Document.AddBorder(
                        m_wnd.Border(nLeft, nTop, nWidth, nHeight, "*".PadLeft(41, '*'), color, 12.0, TextAlignment.Center, false, false, false, true, true, "",
                        VerticalAlignment.Center, 0, 0, "0", false, false, false, false));


                        // Moving down two heights leaves an empty row: the print-time row starts
                        // at 23, not 18.
                        nTop = nTop + (nHeight * 2);

                        m_wnd.Document.AddBorder(
                        m_wnd.Border(nLeft, nTop, nWidth, nHeight, Properties.Resources.Str05363 + " " + strDateTime, color, 12.0, TextAlignment.Left, false, false, false, true, true, "",
                        VerticalAlignment.Center, 0, 0, "0", false, false, false, false));
                        nTop = nTop + nHeight;

                        m_wnd.Document.AddBorder(
                        m_wnd.Border(nLeft, nTop, nWidth, nHeight, Properties.Resources.Str00239 + " " + strUID, color, 12.0, TextAlignment.Left, false, false, false, true, true, "",
                        VerticalAlignment.Center, 0, 0, "0", false, false, false, false));
                        nTop = nTop + nHeight;

                        m_wnd.Document.AddBorder(
                        m_wnd.Border(nLeft, nTop, nWidth, nHeight, Properties.Resources.Str00032 + " " + _customerName, color, 12.0, TextAlignment.Left, false, false, false, true, true, "",
                        VerticalAlignment.Center, 0, 0, "0", false, false, false, false));
                        nTop = nTop + nHeight;

                        m_wnd.Document.AddBorder(
                        m_wnd.Border(nLeft, nTop, nWidth, nHeight, Properties.Resources.Str02620, color, 12.0, TextAlignment.Left, false, false, false, true, true, "",
                        VerticalAlignment.Center, 0, 0, "0", false, false, false, false));
                        nTop = nTop + nHeight;

                        for (int i = 0; i < arryMemo.Length; ++i)
                        {
                            double nHi = nHeight;
                            // This is real division because nCount is a double. A 50-character
                            // line gives 50 / 21 ≈ 2.38, which rounds up to 3, for a height of 3.6
                            // × 3 = 10.8. A line of 21 characters or fewer, empty lines included,
                            // gets 3.6, which is less than the header height of 5.
                            double nTmp = arryMemo[i].Length / nCount;
                            if (Math.Ceiling(nTmp) > 1)
                            {
                                nHi = (nMultHeight * Math.Ceiling(nTmp));
                            }
                            else
                            {
                                nHi = nMultHeight;
                            }

                           var Bd= m_wnd.Border(nLeft, nTop, nWidth, nHi, arryMemo[i], color, 12.0, TextAlignment.Left, false, false, false, true, true, "",
                        VerticalAlignment.Center, 0, 0, "0", false, false, false, false);

                        m_wnd.Document.AddBorder(Bd);
                            nTop = nTop + nHi;
                        }

                        // Six blank rows of header height end the page, matching the serial path.
                        for (int i = 0; i < 6; ++i)
                        {
                            m_wnd.Document.AddBorder(
                            m_wnd.Border(nLeft, nTop, nWidth, nHeight, " ", color, 12.0, TextAlignment.Left, false, false, false, true, true, "",
                            VerticalAlignment.Center, 0, 0, "0", false, false, false, false));
                            nTop = nTop + nHeight;
                        }

                        // The page is drawn before ShowDialog, and ShowDialog blocks until the
                        // preview window closes.
                        m_wnd.DrawPage();

                        m_wnd.ShowDialog();
                    }
                    break;
            }

        }
    }


}

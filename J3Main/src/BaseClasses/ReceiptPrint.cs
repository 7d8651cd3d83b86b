/*
 * Builds receipt and slip pages inside a PrintPreviewWindow. The constructor reads the print
 * options and config values: the title, the bottom advertisement text and the seal image path.
 * PrintRcpt turns a paper-type code into a layout. It sets the shared line colors, then calls one
 * layout routine. Codes not handled directly are looked up in the receipt_custom table.
 * ReceiptPrintA4Half walks every PrintData and each of its pages, clearing the canvas and
 * selecting the page before drawing form, watermark, header, products and bottom. It calls
 * DrawPage once at the end. The watermark is scaled and placed per half-sheet block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using MjLib;
using MjLib.DB;
using MjWpfForms;
using MjWpfControls;
using J3Main.DbObject;

namespace J3Main.BaseClasses
{
    #region << ReceiptPrint >>

    /// <summary>
    /// class Name  : ReceiptPrint
    /// Description : 출력물을 만든다.
    /// </summary>
    public partial class ReceiptPrint
    {
        /// <summary>
        /// receipt 폼
        /// </summary>
        private IConfigManager m_cfgForm;

        /// <summary>
        /// 출력 옵션
        /// </summary>
        private ReceiptOptionWindow m_receiptOptions;

        /// <summary>
        /// 검색조건 거래처 선택값
        /// </summary>
        private int cmbcust;

        /// <summary>
        /// 출하(장 부분)
        /// </summary>
        private bool m_stockMove;

        /// <summary>
        /// 인쇄 데이터
        /// </summary>
        private List<PrintData> m_printDataList;

        /// <summary>
        /// 총페이지
        /// </summary>
        private int m_totalPageCount;

        /// <summary>
        /// 영수증 타입 타이틀
        /// </summary>
        private string m_Title;

        /// <summary>
        /// 인감 경로
        /// </summary>
        private string m_SealPath;

        /// <summary>
        /// 제품 테이블
        /// </summary>
        private double m_dRCPTProductY = 0;

        /// <summary>
        /// 하단 테이블
        /// </summary>
        private double m_dRCPTBottomY = 0;

        /// <summary>
        /// 컨트롤코드 출력여부
        /// </summary>
        private bool m_bContorlCodePrint = false;

        /// <summary>
        /// Read in the constructor from the "엠제이광고표시안함" setting, which defaults to "False";
        /// Boolean.Parse throws if the stored text is not a boolean word.
        /// </summary>
        private bool b_BottomMjView = false;

        /// <summary>
        /// Filled only in PrintRcpt's default branch with every row of receipt_custom, then
        /// searched for the row whose nidx plus 1000 equals the paper code.
        /// </summary>
        System.Data.DataTable m_dtReceiptType = null;
        System.Data.DataTable m_dtPosition = null;

        /// <summary>
        /// Bottom advertisement text for the supplier and receiver sides. Loaded from config only
        /// for paper types 1–7, 13, 15 and codes above 1000; other types leave both empty.
        /// </summary>
        private string m_SlipBottomMj_From = string.Empty,
                       m_SlipBottomMj_To = string.Empty;

        private bool m_bSlipBottomMjYn = false;

        public BizMode IsBizMode { get; set; }

        /// <summary>
        /// Replaced by GVar.Db at the end of the constructor, so the instance created here is only
        /// held until then.
        /// </summary>
        private Database m_db = new MjLib.DB.DbMySQL();

        /// <summary>
        /// Line colors read by the layout routines; SetLineColorTransparency resets both before
        /// each layout is drawn.
        /// </summary>
        private System.Windows.Media.Color m_RedColor = Colors.Red;
        private System.Windows.Media.Color m_BlueColor = Colors.Blue;

        /// <summary>
        /// Assigned from the constructor's imagePath argument, so it becomes null when the caller
        /// passes none.
        /// </summary>
        private List<string> m_ListImagePath = new List<string>();

        /// <summary>
        /// Page indexes collected during the first copy of continuous printing and copied to the
        /// window's m_iContinue_Email_Pages.
        /// </summary>
        private List<Int32> sPrintList = new List<Int32>();

        private double m_dTelFontSize = 12.0;

        #region << ReceiptPrint >>

        /// <summary>
        /// ReceiptPrint 생성자
        /// </summary>
        /// <param name="_option">ReceiptOptionWindow</param>
        /// <param name="_totalPageCount">int</param>
        /// <param name="_printDataList">List<PrintData></param>
        /// <param name="_stockMove">bool</param>
        public ReceiptPrint(ReceiptOptionWindow _option, int _totalPageCount, List<PrintData> _printDataList, bool _stockMove = false, List<string> imagePath = null)
        {
            this.m_receiptOptions = _option;
            this.m_stockMove = _stockMove;
            this.m_printDataList = _printDataList;
            this.m_totalPageCount = _totalPageCount;
            // Overwrites the empty list created at the field with whatever the caller passed,
            // including null.
            this.m_ListImagePath = imagePath;

            // Picks the title and advertisement settings by paper type. For example, type 1005
            // falls to default and, being above 1000, loads the option title and ad text. Type 8
            // gets the fixed title and no ad text.
            switch (m_receiptOptions.PrintPapaerType)
            {
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 13:
                case 15:
                    m_Title = m_receiptOptions.ReceiptTypeTitle.ToString();

                    /* 하단 광고분 */
                    m_SlipBottomMj_From = GVar.ConfigDB.GetValue("명세표광고_공급자", "");
                    m_SlipBottomMj_To = GVar.ConfigDB.GetValue("명세표광고_공급받는자", "");
                    // Boolean.Parse accepts only "True"/"False" in any letter case; any other
                    // stored value throws a FormatException out of the constructor.
                    m_bSlipBottomMjYn = Boolean.Parse(GVar.ConfigDB.GetValue("엠제이광고직접입력", "False"));
                    break;
                default:
                    if (m_receiptOptions.PrintPapaerType > 1000)
                    {
                        m_Title = m_receiptOptions.ReceiptTypeTitle.ToString();

                        /* 하단 광고분 */
                        m_SlipBottomMj_From = GVar.ConfigDB.GetValue("명세표광고_공급자", "");
                        m_SlipBottomMj_To = GVar.ConfigDB.GetValue("명세표광고_공급받는자", "");
                        m_bSlipBottomMjYn = Boolean.Parse(GVar.ConfigDB.GetValue("엠제이광고직접입력", "False"));
                    }
                    else
                    {
                        m_Title = "거 래 명 세 표";

                        m_SlipBottomMj_From = "";
                        m_SlipBottomMj_To = "";
                        m_bSlipBottomMjYn = false;
                    }
                    break;
            }

            // A stock-move slip always uses this title, overriding whatever the switch above
            // chose.
            if (_stockMove)
            {
                m_Title = "출 고 명 세 표";
            }

            // SealKind 0 selects the office seal image; any other value selects the individual
            // seal.
            if (m_receiptOptions.SealKind == 0)
            {
                m_SealPath = m_receiptOptions.OfficeSeal;
            }
            else
            {
                m_SealPath = m_receiptOptions.Seal;
            }
            b_BottomMjView = Boolean.Parse(GVar.ConfigDB.GetValue("엠제이광고표시안함", "False"));

            m_cfgForm = GMod.GetUserConfig("ReceiptOptionWindow", 1);
            // Starts every instance in sale mode; a caller can change the property before
            // PrintRcpt, which reads it when choosing the return title.
            IsBizMode = BizMode.SALE;

            m_db = GVar.Db;
        }

        /// <summary>
        /// With bTrnas true, both colors get alpha iTrans. Every call here passes 100, so the lines
        /// are drawn at 100/255 opacity. byte.Parse throws OverflowException for values outside
        /// 0–255. With false, iTrans is ignored and the opaque colors return.
        /// </summary>
        private void SetLineColorTransparency(Boolean bTrnas = false, Int32 iTrans = 0)
        {
            if (bTrnas)
            {
                m_RedColor = Color.FromArgb(byte.Parse(iTrans.ToString()), (byte)255, (byte)0, (byte)0);
                m_BlueColor = Color.FromArgb(byte.Parse(iTrans.ToString()), (byte)0, (byte)0, (byte)255);
            }
            else
            {
                m_RedColor = Colors.Red;
                m_BlueColor = Colors.Blue;
            }
        }

        /// <summary>
        /// Receipt print 
        /// </summary>
        /// <param name="win"></param>
        public void PrintRcpt(PrintPreviewWindow win, int _mKey = -1, int _itype = 0, bool _bControlCodePrint = false)
        {
            // _mKey of -1 means "use the configured paper type". Any other value is used directly
            // as the layout code, as for email paper.
            int iPrintType = _mKey;

            //이메일사 용지 사용할 때 이메일사명 표시
            if (_mKey == -1)
            {
                iPrintType = m_receiptOptions.PrintPapaerType;
            }
            else
            {
                if (m_receiptOptions.EmailPapaerType > 1000)
                {
                    // For custom email paper, the option title replaces any title chosen in the
                    // constructor.
                    m_Title = m_receiptOptions.ReceiptTypeTitle.ToString();
                }
            }

            // Stored in a field so the layout routines can read it while drawing.
            m_bContorlCodePrint = _bControlCodePrint;   // 컨트롤코드 출력여부

            /* 환출반출일경우 반출(장)으로 표시 */
            if ((int)IsBizMode == 0 && m_Title == "")
            {
                m_Title = "환출(반출)증";
            }

            // Each case sets the line colors first, then calls a layout routine with a bool flag.
            // A4Half passes that flag on as the window's m_bPrintBack. Cases 12 and 13 reuse
            // A4Half with 7 product lines per page instead of its default 15.
            switch (iPrintType)
            {
                /*반퐁용지 화살표표시 빨강선*/
                case 0:
                    SetLineColorTransparency(true, 100);
                    ReceiptPrintA4Half(win, false);
                    break;

                //반퐁용지 화살표표시 파랑선
                case 1:
                    SetLineColorTransparency(false, 0);
                    ReceiptPrintA4Half(win, true);
                    break;

                /*반퐁용지 축산*/
                case 12:
                    SetLineColorTransparency(true, 100);
                    ReceiptPrintA4Half(win, false, 7);
                    break;

                //반퐁용지 축산 화살표표시 파랑선
                case 13:
                    SetLineColorTransparency(false, 0);
                    ReceiptPrintA4Half(win, true, 7);
                    break;

                //반퐁용지
                //금액 이빨 있는 디자인 , 비고란 포함 버전 빨강선
                case 2:
                    SetLineColorTransparency(true, 100);
                    ReceiptPrintA4HalfBigo(win, false);
                    break;

                // 화살표표시 파랑선
                case 3:
                    SetLineColorTransparency(false, 0);
                    ReceiptPrintA4HalfBigo(win, true);
                    break;

                /* A4 전체 용지 버전 */
                case 4:
                    SetLineColorTransparency(true, 100);
                    ReceiptPrintA4AllLine(win, false, 42);
                    break;

                case 5:
                    SetLineColorTransparency(false, 0);
                    ReceiptPrintA4AllLine(win, true, 42);
                    break;

                /* A4 전체 용지 축산 버전*/
                case 6:
                    SetLineColorTransparency(true, 100);
                    ReceiptPrintA4AllLine(win, false, 21);
                    break;

                case 7:
                    SetLineColorTransparency(false, 0);
                    ReceiptPrintA4AllLine(win, true, 21);
                    break;

                /* A 버전*/
                case 8:
                    SetLineColorTransparency(false, 0);
                    ReceiptPrintRCPT_A(win, true);
                    break;

                /* B 버전 */
                case 9:
                    SetLineColorTransparency(false, 0);
                    ReceiptPrintRCPT_B(win, true);
                    break;

                /* C 버전 */
                case 11:
                    SetLineColorTransparency(false, 0);
                    ReceiptPrintA4Half_ChukSan(win, true, 15);
                    break;

                /* DOT10(도트) 버전*/
                case 14:
                    SetLineColorTransparency(false, 0);
                    ReceiptPrint_DOT10(win, false);
                    break;

                /* D 버전 공급가액,부가세 추가 */
                case 15:
                    SetLineColorTransparency(false, 0);
                    ReceiptPrintA4HalfSum(win, true, 15);
                    break;

                /* E 역방향 바코드 */
                case 17:
                    SetLineColorTransparency(false, 0);
                    ReceiptPrintA4Barcode(win, true);
                    break;

                /* F 버전 축산 */
                case 18:
                    SetLineColorTransparency(false, 0);
                    ReceiptPrintA4Half_ChukSan(win, true, 7);
                    break;

                // 반폭 용지, 파랑선
                case 20:
                    SetLineColorTransparency(true, 100);
                    ReceiptPrintA4Half_Xoehd(win, false, 15);
                    break;

                case 21:
                    SetLineColorTransparency(false, 0);
                    ReceiptPrintA4Half_Xoehd(win, true, 15);
                    break;

                // 커스텀 출력물
                default:
                    // 테이블을 불러옴
                    m_dtReceiptType = GVar.Db.GetDataTable("SELECT * FROM receipt_custom", true, false);

                    if (m_dtReceiptType != null && m_dtReceiptType.Rows.Count > 0)
                    {
                        foreach (System.Data.DataRow dr in m_dtReceiptType.Rows)
                        {
                            if (GMod.ConvertToInt(dr["nidx"]) + 1000 == iPrintType)
                            {
                                // A row's r_type of 100 or more selects translucent lines and a
                                // false flag; lower r_type selects opaque lines and a true flag.
                                if (GMod.ConvertToInt(dr["r_type"]) >= 100)
                                {
                                    SetLineColorTransparency(true, 100);
                                    ReceiptPrintCustom(win, false, dr);
                                }
                                else
                                {
                                    SetLineColorTransparency(false, 0);
                                    ReceiptPrintCustom(win, true, dr);
                                }
                                // Stops at the first matching row, so duplicate nidx values never
                                // produce a second print.
                                break;
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Appends the product's deal date to _pText, suppressing a date equal to the previous one
        /// unless IsAllPntDealdate is set. A repeat clears _dealDate and pads six spaces, the width
        /// of the short form: Substring(5, 5) yields five characters from a yyyy-MM-dd style value,
        /// plus a space. _preDealdate changes only when a date is printed. Both Substring calls
        /// throw if Dealdate has fewer than 10 characters.
        /// </summary>
        private void getPntDealDate(ref string _preDealdate, ref string _dealDate, ref string _pText, ref ProductInfo _product, bool _AllDealdate = false)
        {
            if (_preDealdate.Equals(_product.Dealdate) == true && m_receiptOptions.IsAllPntDealdate == false)
            {
                _dealDate = string.Empty;
                _pText += new string(' ', 6);
            }
            else
            {
                _preDealdate = _product.Dealdate;

                if (_AllDealdate == true)
                {
                    _pText += string.Format("{0} ", _product.Dealdate.Substring(0, 10));
                }
                else
                {
                    _pText += string.Format("{0} ", _product.Dealdate.Substring(5, 5));
                }
            }
        }

        /// <summary>
        /// 반폭 용지 출력
        /// </summary>
        /// <param name="_win"></param>
        private void ReceiptPrintA4Half(PrintPreviewWindow _win, bool _isDrawForm, int _productLineNumber = 15)
        {
            // The window flag is also read by ReceiptPrintWatermark to decide whether the lower
            // block's watermark is shifted down.
            _win.m_bPrintBack = _isDrawForm;

            // In continuous mode each receipt is repeated PrintSheetCount times, so 3 pages with 2
            // sheets gives 6 document pages.
            _win.m_PageCount = m_totalPageCount;
            if (m_receiptOptions.IsContinuePrint)
            {
                _win.m_PageCount = m_totalPageCount * m_receiptOptions.PrintSheetCount;
            }

            _win.InitializeDocument();

            // Runs across all PrintData items, so each receipt's pages follow the previous
            // receipt's pages in the document.
            int currentPage = 0;

            foreach (PrintData pd in m_printDataList)
            {
                int pageCount = pd.PageCount;

                // Index of the next product line to print. ReceiptPrintA4HalfProduct returns where
                // the next page of the same receipt should resume.
                int productRow = 0;

                // The per-receipt notice and its color overwrite the shared option values before
                // this receipt is drawn.
                if (m_receiptOptions.IsAskPrintNotice)
                {
                    m_receiptOptions.Notice = pd.Notice;
                    m_receiptOptions.NoticeColor = pd.NoticeColor;
                }

                if (m_receiptOptions.IsContinuePrint)
                {
                    int printsheet = m_receiptOptions.PrintSheetCount;
                    for (int ppi = 0; ppi < printsheet; ppi++)
                    {
                        // Each repeated copy restarts its product list from the first line.
                        if (ppi > 0) { productRow = 0; }
                        // These total flags are cleared on this receipt's totals before every
                        // copy, including the first, and only in continuous mode.
                        pd.Total.IsPrintDc = false;
                        pd.Total.IsPrintQty = false;
                        pd.Total.IsPrintReceive = false;

                        for (int pi = 0; pi < pageCount; pi++)
                        {
                            // Elements from the previously built page are removed before drawing,
                            // so each document page is composed only of its own form and data.
                            _win.pageCanvas.Children.Clear();

                            _win.Document.CurrentPageIndex = currentPage;
                            var currPage = _win.Document.CurrentPage;

                            // Receives the current page index and the last page index of this
                            // receipt, e.g. 0 and 1 for a two-page receipt.
                            ReceiptPrintA4HalfForm(_win, pi, pageCount - 1);
                            // The watermark starts 12.5 mm plus the vertical margin from the top,
                            // with 148 mm per half-sheet block, about half an A4 height.
                            ReceiptPrintWatermark(_win, true, 12.5 + m_receiptOptions.marginY, 148);
                            // A form-only item gets just the blank form and the watermark, with no
                            // header, products or totals.
                            if (!pd.OnlyPrintForm)
                            {
                                ReceiptPrintA4HalfHeader(_win, pd, pi, 0);
                                productRow = ReceiptPrintA4HalfProduct(_win, pd, pi, productRow, pageCount - 1, _productLineNumber);
                                // Stock-move slips skip the bottom section.
                                if (!m_stockMove)
                                {
                                    ReceiptPrintA4HalfBottom(_win, pd, pi, 0);
                                }
                            }

                            // Only the first copy's pages are recorded. For two one-page receipts
                            // printed twice, pages 0–3 are drawn and sPrintList receives 0 and 2.
                            if (ppi == 0)
                                sPrintList.Add(currentPage);
                            currentPage++;
                        }
                    }
                }
                else
                {
                    for (int pi = 0; pi < pageCount; pi++)
                    {
                        _win.pageCanvas.Children.Clear();

                        _win.Document.CurrentPageIndex = currentPage;
                        var currPage = _win.Document.CurrentPage;

                        ReceiptPrintA4HalfForm(_win, pi, pageCount - 1);
                        ReceiptPrintWatermark(_win, true, 12.5 + m_receiptOptions.marginY, 148);
                        if (!pd.OnlyPrintForm)
                        {
                            ReceiptPrintA4HalfHeader(_win, pd, pi, 0);
                            productRow = ReceiptPrintA4HalfProduct(_win, pd, pi, productRow, pageCount - 1, _productLineNumber);
                            if (!m_stockMove)
                            {
                                ReceiptPrintA4HalfBottom(_win, pd, pi, 0);
                            }
                        }

                        currentPage++;
                    }
                }
            }
            if (m_receiptOptions.IsContinuePrint)
            {
                // The recorded first-copy page indexes are handed to the window.
                _win.m_iContinue_Email_Pages = new Int32[] { sPrintList.Count };
                _win.m_iContinue_Email_Pages = sPrintList.ToArray();
            }

            // Called once after every page has been composed.
            _win.DrawPage();
        }

        /// <summary>
        /// 워터마크 출력
        /// </summary>
        /// <param name="_win"></param>
        /// <param name="_isHalf"></param>
        /// <param name="_baseY"></param>
        /// <param name="_blockOffset"></param>
        private void ReceiptPrintWatermark(PrintPreviewWindow _win, bool _isHalf = false, double _baseY = 0, double _blockOffset = 0)
        {
            // Every failure below either returns early or is swallowed by the catch, so the
            // receipt still prints without a watermark.
            try
            {
                if (m_receiptOptions == null)
                {
                    return;
                }

                if (!m_receiptOptions.UseWatermark)
                {
                    return;
                }

                // The watermark is skipped unless the logged-in office has a path, the path forms
                // an absolute URI, the file exists and the bitmap loads.
                var watermarkPath = OfficesTable.GetWatermarkFilePath(GVar.Db, GVar.LoginUser.OfficeCode);
                if (string.IsNullOrEmpty(watermarkPath))
                {
                    return;
                }

                Uri uri;
                if (!Uri.TryCreate(watermarkPath, UriKind.Absolute, out uri))
                {
                    return;
                }

                if (!File.Exists(uri.LocalPath))
                {
                    return;
                }

                var bmp = ModProdImage.BitmapFromUri(uri);
                if (bmp == null)
                {
                    return;
                }

                // Mm2Pixel(1) gives pixels per millimetre, and dividing by it converts the canvas
                // size and the bitmap size to millimetres.
                var pixel = PrintPreviewWindow.Mm2Pixel(1);
                if (pixel <= 0)
                {
                    return;
                }

                var pageWidthMm = _win.pageCanvas.Width / pixel;   // 픽셀 -> mm 변환
                var pageHeightMm = _win.pageCanvas.Height / pixel; // 픽셀 -> mm 변환
                var imageWidthMm = (double)bmp.PixelWidth / pixel;
                var imageHeightMm = (double)bmp.PixelHeight / pixel;

                if (imageWidthMm <= 0 || imageHeightMm <= 0)
                {
                    return;
                }

                // In half mode the image must fit one block; otherwise the whole page. The image
                // is only ever scaled down. A 300×100 mm image on a 200 mm wide page with a 148 mm
                // block gets scale min(200/300, 148/100) ≈ 0.67, giving about 200×67 mm.
                var availableBlockHeight = _isHalf ? _blockOffset : pageHeightMm;
                var scale = 1.0;
                if (imageWidthMm > pageWidthMm || imageHeightMm > availableBlockHeight)
                {
                    scale = Math.Min(pageWidthMm / imageWidthMm, availableBlockHeight / imageHeightMm);
                }

                imageWidthMm *= scale;
                imageHeightMm *= scale;

                // Full-page mode centers one image on the page and ends.
                if (!_isHalf)
                {
                    var x = (pageWidthMm - imageWidthMm) / 2d;
                    var y = (pageHeightMm - imageHeightMm) / 2d;
                    AddWatermarkImage(_win, bmp, watermarkPath, x, y, imageWidthMm, imageHeightMm);
                    return;
                }

                // Block 0 is the upper half, block 1 the lower. PrintA4HalfPaperUpDown 2 skips the
                // upper block and 1 stops before the lower. WatermarkPrintTarget 2 skips the upper
                // block and 1 skips the lower.
                for (var blockIndex = 0; blockIndex < 2; blockIndex++)
                {
                    // 설정에 따라 출력 블록 선택
                    if (blockIndex == 0 && m_receiptOptions.PrintA4HalfPaperUpDown == 2) continue; // 아래만
                    if (blockIndex == 1 && m_receiptOptions.PrintA4HalfPaperUpDown == 1) break;    // 위만

                    // 워터마크 위치 설정 (0: 위, 1: 아래, 2: 모두)
                    if (blockIndex == 0 && m_receiptOptions.WatermarkPrintTarget == 2) continue;  // 아래만
                    if (blockIndex == 1 && m_receiptOptions.WatermarkPrintTarget == 1) continue; // 위만

                    var y = _baseY;

                    // The lower block is pushed down by one block height only when m_bPrintBack is
                    // false or both halves are printed (0). Otherwise its y stays at _baseY.
                    if (blockIndex == 1 && m_receiptOptions.PrintA4HalfPaperUpDown != 1)
                    {
                        if (!_win.m_bPrintBack || m_receiptOptions.PrintA4HalfPaperUpDown == 0)
                        {
                            y += _blockOffset;
                        }
                    }

                    var x = (pageWidthMm - imageWidthMm) / 2d;
                    // Centers the image vertically within its block. With base 12.5, block 148 and
                    // image height 70, y = 12.5 + 39 = 51.5 mm.
                    var blockOffsetY = y + (_blockOffset - imageHeightMm) / 2d;
                    AddWatermarkImage(_win, bmp, watermarkPath, x, blockOffsetY, imageWidthMm, imageHeightMm);
                }
            }
            catch (Exception)
            {
                // 워터마크 출력 실패는 전표 출력을 막지 않는다.
            }
        }

        private void AddWatermarkImage(PrintPreviewWindow _win, BitmapImage _bmp, string _watermarkPath, double _x, double _y, double _width, double _height)
        {
            // The window helper creates the image element, then Source is replaced with the
            // already loaded bitmap and any render transform is removed. Z-index −1 keeps it
            // behind children left at the default 0.
            var watermarkImage = _win.Image(_x, _y, _width, _height, _watermarkPath,
                Colors.Black, 14, TextAlignment.Left, false, true, false, true, true);
            watermarkImage.Source = _bmp;
            watermarkImage.RenderTransform = null;
            Panel.SetZIndex(watermarkImage, -1);
            _win.Document.AddImage(watermarkImage);
        }

        #endregion << ReceiptPrint >>
    }

    #endregion << ReceiptPrint >>
}

/*
 * Builds receipt printouts on a PrintPreviewWindow from RecvPayPrintData records, one page per
 * record. Print reads the form type and printer name from the option dictionary and resets the
 * line colours. PrintA4Half then sizes the document and, for each record, clears the canvas and
 * calls DrawA4HalfForm for the fixed grid and labels before DrawA4HalfData for the values. Each
 * page holds two copies stacked 148 units apart, the upper one for the supplier in red and the
 * lower one for the recipient in blue. The line colours live in fields, so
 * SetLineColorTransparency must run before any form is drawn.
 */
using System;
using System.Collections.Generic;
using System.Windows.Shapes;
using System.Windows.Media;
using System.Windows.Resources;
using System.Windows.Controls;
using System.Windows;
using MjWpfControls;
using MjLib;

namespace J3Main.BaseClasses
{
  /// <summary>
  /// One receipt record. Its string fields start empty rather than null. TotalAmount is printed as
  /// stored, not summed from Amount and Vat.
  /// </summary>
  public class RecvPayPrintData
  {
    public string ToCompName { get; set; } = string.Empty;
    public string FromCompName { get; set; } = string.Empty;
    public string FromCompSN { get; set; } = string.Empty;
    public string FromCeoName { get; set; } = string.Empty;
    public string FromCompAddress { get; set; } = string.Empty;
    public string FromBizStatus { get; set; } = string.Empty;
    public string FromBizItem { get; set; } = string.Empty;
    public DateTime DealDate { get; set; }
    public double Amount { get; set; }
    public double Vat { get; set; }
    public double TotalAmount { get; set; }
    public string Detail { get; set; } = string.Empty;
  }

  public class RecvPayPrint
  {
    /// <summary>
    /// Colours for the supplier and recipient copies; they hold default values until
    /// SetLineColorTransparency assigns them.
    /// </summary>
    private Color redColor;
    private Color blueColor;

    // 2017 09 11
    // 라인 색을 투명화 하는 함수추가
    private void SetLineColorTransparency(bool bTrnas = false, int iTrans = 0)
    {
      // With bTrnas set, iTrans becomes the alpha of pure red and blue, and byte.Parse of its text
      // throws for values outside 0 to 255. Otherwise both colours are fully opaque and iTrans is
      // ignored.
      if (bTrnas)
      {
        redColor = Color.FromArgb(byte.Parse(iTrans.ToString()), 255, 0, 0);
        blueColor = Color.FromArgb(byte.Parse(iTrans.ToString()), 0, 0, 255);
      }
      else
      {
        redColor = System.Windows.Media.Colors.Red;
        blueColor = System.Windows.Media.Colors.Blue;
      }
    }

    /// <summary>
    /// Wraps a single record in a list so both overloads share one printing path.
    /// </summary>
    public void Print(PrintPreviewWindow _win, RecvPayPrintData _data, Dictionary<string, string> _dicOptions)
    {
      List<RecvPayPrintData> _datas = new List<RecvPayPrintData>();
      _datas.Add(_data);
      Print(_win, _datas, _dicOptions);
    }

    public void Print(PrintPreviewWindow _win, List<RecvPayPrintData> _datas, Dictionary<string, string> _dicOptions)
    {
      // The dictionary indexer throws KeyNotFoundException for a missing key, so callers must
      // supply every option read here and in the drawing methods.
      int _formType = GMod.ConvertToInt(_dicOptions["인쇄양식"]);
      string _sPrntName = _dicOptions["프린터"];
      _win.m_PrintName = _sPrntName;

      // Only form type 0 is handled; any other value returns without drawing, after the printer
      // name has already been set on the window.
      if (_formType == 0)
      {
        //라인색이 한번 바뀌면 프로그램 종료시 까지 완전 투명되버리는 문제 발생해서..
        SetLineColorTransparency(false, 100);
        PrintA4Half(_win, _datas, _dicOptions);
      }
    }

    private void PrintA4Half(PrintPreviewWindow _win, List<RecvPayPrintData> _datas, Dictionary<string, string> _dicOptions)
    {
      // Always true here; it is set on the window together with the page count before
      // InitializeDocument is called.
      bool _isPrintBack = true;

      int _dataCount = _datas.Count;

      _win.m_bPrintBack = _isPrintBack;
      _win.m_PageCount  = _dataCount;

      _win.InitializeDocument();

      // Each record becomes one page: the canvas is cleared and the page index moved before
      // drawing, and DrawPage runs once after all pages are filled. An empty list skips the loop,
      // but DrawPage still runs.
      for (int _pageIdx = 0; _pageIdx < _dataCount; _pageIdx++)
      {
        _win.pageCanvas.Children.Clear();
        _win.Document.CurrentPageIndex = _pageIdx;

        RecvPayPrintData _data = _datas[_pageIdx];

        DrawA4HalfForm(_win, _dicOptions);
        DrawA4HalfData(_win, _data, _dicOptions);
      }

      _win.DrawPage();
    }

    //글씨색
    private Color textColor = Colors.Black;

    /// <summary>
    /// Draws the ruled grid and printed labels of both copies on the current page, using redColor
    /// and blueColor as they stand.
    /// </summary>
    private void DrawA4HalfForm(PrintPreviewWindow _win, Dictionary<string, string> _dicOptions)
    {
      Color _lineColor = redColor;
      // The base origin is 18.5, 12.5 plus the margins from the options; with zero margins the box
      // spans x 18.5 to 203 (18.5 + 184.5).
      double _posX = 18.5;
      double _posY = 12.5;
      double _leftMargin = GMod.ConvertToDouble(_dicOptions["왼쪽여백"]);
      double _topMargin = GMod.ConvertToDouble(_dicOptions["위쪽여백"]);

      _posX += _leftMargin;
      _posY += _topMargin;

      // Pass 0 draws the upper copy. Pass 1 first adds a dashed separator, switches to blue and
      // moves the origin down 148.
      for (int i = 0; i < 2; i++)
      {
        if (i == 1)
        {
          // The dashed line sits at _posY + 136 before the shift. That is between the upper box
          // bottom at +123 and the lower box top at 148 + 8 = +156.
          for(double j = 100; j < _win.pageCanvas.Width-619; j += 100)
          {
            Line _line = new Line();

            _line.X1 = PrintPreviewWindow.Mm2Pixel(10);
            _line.Y1 = PrintPreviewWindow.Mm2Pixel(_posY + 136);
            _line.X2 = PrintPreviewWindow.Mm2Pixel(_win.pageCanvas.Width-619);
            _line.Y2 = PrintPreviewWindow.Mm2Pixel(_posY + 136);

            _line.Stroke = Brushes.Black;
            _line.StrokeDashArray = DoubleCollection.Parse("4, 3");

            _win.Document.AddLine(_line);
          }

          _lineColor = blueColor;

          _posY += 148;
        }

        // Outer frame: top at +8, bottom at +123, sides at the origin and at +184.5. With zero top
        // margin the lower copy's top edge lands at 12.5 + 148 + 8 = 168.5.
        _win.Document.AddLine(_win.Line(_posX, _posY + 8, _posX + 184.5, _posY + 8, _lineColor, 2, false));

        _win.Document.AddLine(_win.Line(_posX, _posY + 123, _posX + 184.5, _posY + 123, _lineColor, 2, false));

        _win.Document.AddLine(_win.Line(_posX, _posY + 8, _posX, _posY + 123, _lineColor, 2, false));

        _win.Document.AddLine(_win.Line(_posX + 184.5, _posY + 8, _posX + 184.5, _posY + 123, _lineColor, 2, false));

        // Row rules: the supplier block runs from +33.5 to +67.5 in 8.5-unit rows, drawn only from
        // x +30 so its left heading stays one merged cell. The date/amount and total rows follow,
        // and +114.5 closes the detail area above the closing sentence.
        _win.Document.AddLine(_win.Line(_posX, _posY + 33.5, _posX + 184.5, _posY + 33.5, _lineColor, 2, false));

        _win.Document.AddLine(_win.Line(_posX + 30, _posY + 42, _posX + 184.5, _posY + 42, _lineColor, 2, false));
        _win.Document.AddLine(_win.Line(_posX + 30, _posY + 50.5, _posX + 184.5, _posY + 50.5, _lineColor, 2, false));
        _win.Document.AddLine(_win.Line(_posX + 30, _posY + 59, _posX + 184.5, _posY + 59, _lineColor, 2, false));


        _win.Document.AddLine(_win.Line(_posX, _posY + 67.5, _posX + 184.5, _posY + 67.5, _lineColor, 2, false));
        _win.Document.AddLine(_win.Line(_posX, _posY + 76, _posX + 184.5, _posY + 76, _lineColor, 2, false));
        _win.Document.AddLine(_win.Line(_posX, _posY + 84.5, _posX + 184.5, _posY + 84.5, _lineColor, 2, false));
        _win.Document.AddLine(_win.Line(_posX, _posY + 93, _posX + 184.5, _posY + 93, _lineColor, 2, false));
        _win.Document.AddLine(_win.Line(_posX, _posY + 114.5, _posX + 184.5, _posY + 114.5, _lineColor, 2, false));

        // Column rules: +30 separates headings from values in both blocks, and +60 splits the
        // supplier headings from their values.
        _win.Document.AddLine(_win.Line(_posX + 30, _posY + 33.5, _posX + 30, _posY + 114.5, _lineColor, 2, false));
        _win.Document.AddLine(_win.Line(_posX + 60, _posY + 33.5, _posX + 60, _posY + 67.5, _lineColor, 2, false));

        // +107.25 and +137.25 frame the second heading in the name and business rows; +107.25
        // continues down to split supply amount from tax.
        _win.Document.AddLine(_win.Line(_posX + 107.25, _posY + 42, _posX + 107.25, _posY + 50.5, _lineColor, 2, false));
        _win.Document.AddLine(_win.Line(_posX + 137.25, _posY + 42, _posX + 137.25, _posY + 50.5, _lineColor, 2, false));

        _win.Document.AddLine(_win.Line(_posX + 107.25, _posY + 59, _posX + 107.25, _posY + 84.5, _lineColor, 2, false));
        _win.Document.AddLine(_win.Line(_posX + 137.25, _posY + 59, _posX + 137.25, _posY + 67.5, _lineColor, 2, false));

        _win.Document.AddText(_win.Text(_posX + 51.46875, _posY + 14.375, "입 금 표", _lineColor, 35, true, ""));

        // The longer recipient label starts 6 units further left than the supplier label.
        string _sType = string.Empty;
        double _posX2 = 0;
        if (i == 0)
        {
          _sType = "( 공급자용 )";
          _posX2 = 160;
        }
        else
        {
          _sType = "( 공급받는자용 )";
          _posX2 = 154;
        }

        _win.Document.AddText(_win.Text(_posX + _posX2, _posY + 11.1875, _sType, _lineColor, 14, true, ""));

        _win.Document.AddText(_win.Text(_posX + 175, _posY + 24.8, "귀하", _lineColor, 12, true, ""));

        _win.Document.AddText(_win.Text(_posX + 7.5, _posY + 48, "공 급 자", _lineColor, 15, true, ""));

        _win.Document.AddText(_win.Text(_posX + 35.5, _posY + 35.625, "등 록  번 호", _lineColor, 13, true, ""));

        _win.Document.AddText(_win.Text(_posX + 39, _posY + 44.125, "상   호", _lineColor, 13, true, ""));
        _win.Document.AddText(_win.Text(_posX + 116.25, _posY + 44.125, "성   명", _lineColor, 13, true, ""));
        _win.Document.AddText(_win.Text(_posX + 179, _posY + 44.125, "인", _lineColor, 11, true, ""));


        _win.Document.AddText(_win.Text(_posX + 33.5, _posY + 52.625, "사 업 장 주 소", _lineColor, 13, true, ""));

        _win.Document.AddText(_win.Text(_posX + 39, _posY + 61.125, "업   태", _lineColor, 13, true, ""));
        _win.Document.AddText(_win.Text(_posX + 116.25, _posY + 61.125, "종   목", _lineColor, 13, true, ""));

        _win.Document.AddText(_win.Text(_posX + 5.5, _posY + 69.625, "작 성 일 자", _lineColor, 15, true, ""));

        _win.Document.AddText(_win.Text(_posX + 57, _posY + 69.625, "공 급 가 액", _lineColor, 15, true, ""));
        _win.Document.AddText(_win.Text(_posX + 135, _posY + 69.625, "세       액", _lineColor, 15, true, ""));
        
        _win.Document.AddText(_win.Text(_posX + 9.5, _posY + 86.625, "합 계", _lineColor, 15, true, ""));

        _win.Document.AddText(_win.Text(_posX + 9.5, _posY + 102, "내 용", _lineColor, 15, true, ""));

        _win.Document.AddText(_win.Text(_posX + 73, _posY + 116.625, "위의 금액을 정히 영수함.", _lineColor, 15, true, ""));
      }
    }

    /// <summary>
    /// Fills the values into both copies at the same offsets as DrawA4HalfForm, always in
    /// textColor.
    /// </summary>
    private void DrawA4HalfData(PrintPreviewWindow _win, RecvPayPrintData _data, Dictionary<string, string> _dicOptions)
    {
      // bool.Parse accepts only True or False text in any case, so other option values throw.
      bool _isPrintDetail = bool.Parse(_dicOptions["비고인쇄"]);
      bool _isPrintStamp = bool.Parse(_dicOptions["도장인쇄"]);

      string _stampImg = _dicOptions["도장"];
      // The stamp size is multiplied by 10 to give the side length of the stamp box.
      double _stampSize = GMod.ConvertToDouble(_dicOptions["도장사이즈"]);

      Color _textColor = this.textColor;
      double _posX = 18.5;
      double _posY = 12.5;
      double _leftMargin = GMod.ConvertToDouble(_dicOptions["왼쪽여백"]);
      double _topMargin = GMod.ConvertToDouble(_dicOptions["위쪽여백"]);

      _posX += _leftMargin;
      _posY += _topMargin;

      for (int i = 0; i < 2; i++)
      {
        if (i == 1)
        {
          // Only the vertical shift is repeated here; the colour switch belongs to the form pass.
          _posY += 148;
        }

        _win.Document.AddBorder(_win.Border(_posX + 87, _posY + 20.75, 86, 12.75, _data.ToCompName, _textColor, 18, TextAlignment.Right, true, false, false, true, true, ""));
        

        _win.Document.AddBorder(_win.Border(_posX + 63, _posY + 33.5, 118.5, 8.5, _data.FromCompSN, _textColor, 12, TextAlignment.Left, true, false, false, true, true, ""));

        _win.Document.AddBorder(_win.Border(_posX + 63, _posY + 42, 41.25, 8.5, _data.FromCompName, _textColor, 12, TextAlignment.Left, true, false, false, true, true, ""));
        _win.Document.AddBorder(_win.Border(_posX + 140.25, _posY + 42, 38.75, 8.5, _data.FromCeoName, _textColor, 12, TextAlignment.Left, true, false, false, true, true, ""));

        _win.Document.AddBorder(_win.Border(_posX + 63, _posY + 50.5, 118.5, 8.5, _data.FromCompAddress, _textColor, 12, TextAlignment.Left, true, false, false, true, true, ""));

        _win.Document.AddBorder(_win.Border(_posX + 63, _posY + 59, 41.25, 8.5, _data.FromBizStatus, _textColor, 12, TextAlignment.Left, true, false, false, true, true, ""));
        _win.Document.AddBorder(_win.Border(_posX + 140.25, _posY + 59, 41.25, 8.5, _data.FromBizItem, _textColor, 12, TextAlignment.Left, true, false, false, true, true, ""));

        if (_isPrintStamp)
        {
          // The stamp box is right-aligned at +185 and centred vertically on +46.5. For size 2 it
          // is 20 by 20 at x +165, y +36.5, over the 인 mark of the name row.
          _win.Document.AddBorder(_win.Border(_posX + 185 - _stampSize * 10, _posY + 46.5 - _stampSize * 5, _stampSize * 10, _stampSize * 10, _stampImg, _textColor, 14, TextAlignment.Left, false, true, false, true, true, ""));
        }

        _win.Document.AddBorder(_win.Border(_posX, _posY + 76, 30, 8.5, _data.DealDate.ToString("yyyy-MM-dd"), _textColor, 14, TextAlignment.Center, true, false, false, true, true, ""));

        // #,### groups thousands, so 1234567 prints as 1,234,567 원, while zero prints no digits
        // and leaves only the unit.
        _win.Document.AddBorder(_win.Border(_posX + 33, _posY + 76, 71.25, 8.5, string.Format("{0:#,###} 원", _data.Amount), _textColor, 14, TextAlignment.Center, true, false, false, true, true, ""));

        // Tax is drawn only when positive; zero or negative leaves the cell blank.
        if (_data.Vat > 0)
          _win.Document.AddBorder(_win.Border(_posX + 110.25, _posY + 76, 71.25, 8.5, string.Format("{0:#,###} 원", _data.Vat), _textColor, 14, TextAlignment.Center, true, false, false, true, true, ""));

        _win.Document.AddBorder(_win.Border(_posX + 33, _posY + 84.5, 148.5, 8.5, string.Format("{0:#,###} 원", _data.TotalAmount), _textColor, 14, TextAlignment.Center, true, false, false, true, true, ""));

        // The detail fills the tall row from +93 to +114.5 and is drawn only when the option is
        // true.
        if (_isPrintDetail)
        {
          _win.Document.AddBorder(_win.Border(_posX + 33, _posY + 93, 148.5, 21.5, _data.Detail, _textColor, 14, TextAlignment.Left, true, false, false, true, true, ""));
        }
      }
    }
  }
}

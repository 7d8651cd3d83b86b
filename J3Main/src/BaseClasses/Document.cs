/*
 * Keeps an ordered list of pages and a current-page index, and sends every added line, text block,
 * border or image to whichever page that index points at. AddPage inserts a blank page and makes
 * it current, so a page must exist before anything is added; with no pages, CurrentPage and the
 * Add methods throw because the list index is out of range. ClearAllPages empties each page,
 * clears the list and resets the index to zero. Each Page keeps four separate lists that wrap the
 * WPF elements in CanvasObject objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace J3Main.BaseClasses
{
    public class Document
    {
        /// <summary>
        /// Not checked against the page list; a value outside 0..PageCount-1 makes the next read of
        /// CurrentPage throw.
        /// </summary>
        private int currentPageIndex = 0;
        public int CurrentPageIndex {
            get { return currentPageIndex; }
            set { currentPageIndex = value; }
        }
        public Page CurrentPage { get { return pageList[currentPageIndex]; } }
        public int PageCount { get { return pageList.Count; } }
        /// <summary>
        /// location must be in 0..PageCount, or List.Insert throws. Inserting at 0 into a two-page
        /// document shifts the old pages to indexes 1 and 2 and makes the new page current.
        /// </summary>
        public void AddPage(int location)
        {
            Page newPage = new Page();
            pageList.Insert(location, newPage);
            currentPageIndex = location;
        }


        public void AddLine(System.Windows.Shapes.Line _Line)
        {
            CurrentPage.AddLine(_Line);
        }

        public void AddText(System.Windows.Controls.TextBlock _Text)
        {
            CurrentPage.AddText(_Text);
        }

        public void AddBorder(System.Windows.Controls.Border _Border)
        {
            CurrentPage.AddBorder(_Border);
        }

        public void AddImage(System.Windows.Controls.Image _Image)
        {
            CurrentPage.AddImage(_Image);
        }

        public void ClearAllPages()
        {
            // Each page is emptied before the list is cleared, so a caller still holding a Page
            // from PageList or GetPageAt sees it empty afterwards.
            foreach (Page item in pageList)
            {
                item.ClearAllObjects();
            }

            pageList.Clear();
            currentPageIndex = 0;
        }

        private List<Page> pageList = new List<Page>();
        /// <summary>
        /// Returns the live list, so inserts or removals made through it do not adjust
        /// currentPageIndex.
        /// </summary>
        public List<Page> PageList
        {
            get { return pageList; }
        }

        public Page GetPageAt(int index)
        {
            if (index < 0 || index >= pageList.Count)
            {
                throw new ArgumentOutOfRangeException("index");
            }

            return pageList[index];
        }
    }

    /// <summary>
    /// 문서의 한 페이지: 캔버스에 그릴 선, 글, 테두리, 그림 (Written from its users: Document, ReceiptFormOptionWindow.DrawPage,
    /// DocumentPaginatorEx; the first commit has no file of it).
    /// </summary>
    public class Page
    {
        public List<CanvasObjectLine> _CanvasLineList = new List<CanvasObjectLine>();
        public List<CanvasObjectText> _CanvasTextList = new List<CanvasObjectText>();
        public List<CanvasObjectBorder> _CanvasBorderList = new List<CanvasObjectBorder>();
        public List<CanvasObjectImage> _CanvasImageList = new List<CanvasObjectImage>();

        public void AddLine(System.Windows.Shapes.Line _Line)
        {
            _CanvasLineList.Add(new CanvasObjectLine(_Line));
        }

        public void AddText(System.Windows.Controls.TextBlock _Text)
        {
            _CanvasTextList.Add(new CanvasObjectText(_Text));
        }

        public void AddBorder(System.Windows.Controls.Border _Border)
        {
            _CanvasBorderList.Add(new CanvasObjectBorder(_Border));
        }

        public void AddImage(System.Windows.Controls.Image _Image)
        {
            _CanvasImageList.Add(new CanvasObjectImage(_Image));
        }

        public void ClearAllObjects()
        {
            _CanvasLineList.Clear();
            _CanvasTextList.Clear();
            _CanvasBorderList.Clear();
            _CanvasImageList.Clear();
        }
    }

    /// <summary>
    /// 캔버스의 그림 하나 (CanvasObjectBorder.InnerImage, Page._CanvasImageList; the first commit has no file of it).
    /// </summary>
    public class CanvasObjectImage
    {
        private System.Windows.Controls.Image _imageObj;

        public CanvasObjectImage(System.Windows.Controls.Image imageObj)
        {
            _imageObj = imageObj;
        }
        public System.Windows.Controls.Image ImageObj => _imageObj;
        /// <summary>
        /// Reads Source from the wrapped Image on every access, so it follows later changes to that
        /// element.
        /// </summary>
        public System.Windows.Media.ImageSource ImageSource => _imageObj.Source;
    }
}

using System;
using System.Collections.Generic;
using System.Linq;

namespace J3Main.BaseClasses
{
    public class Document
    {
        private int currentPageIndex = 0;
        public int CurrentPageIndex {
            get { return currentPageIndex; }
            set { currentPageIndex = value; }
        }
        public Page CurrentPage { get { return pageList[currentPageIndex]; } }
        public int PageCount { get { return pageList.Count; } }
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
            foreach (Page item in pageList)
            {
                item.ClearAllObjects();
            }

            pageList.Clear();
            currentPageIndex = 0;
        }

        private List<Page> pageList = new List<Page>();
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
}

// ItemsControlObject: one captioned row of an edit form, as StockDailyMultiEditWindow.xaml lists them in an
// ItemsControl — a label showing Caption, then the control given as ContentControl; Editable false shows that
// control disabled. Written from that view (no file of the class came with the sources).
using System.Windows;
using System.Windows.Controls;

namespace J3Main
{
    public class ItemsControlObject : DockPanel
    {
        private readonly Label m_caption = new Label { MinWidth = 75 };
        private UIElement m_content;
        private bool m_editable = true;

        public ItemsControlObject()
        {
            SetDock(m_caption, Dock.Left);
            Children.Add(m_caption);
        }

        /// <summary>앞에 보이는 항목 이름</summary>
        public string Caption
        {
            get { return m_caption.Content as string; }
            set { m_caption.Content = value; }
        }

        /// <summary>입력 가능 여부 (false: 입력 컨트롤 비활성)</summary>
        public bool Editable
        {
            get { return m_editable; }
            set
            {
                m_editable = value;
                if (m_content != null)
                    m_content.IsEnabled = value;
            }
        }

        /// <summary>항목 이름 뒤에 놓이는 입력 컨트롤</summary>
        public UIElement ContentControl
        {
            get { return m_content; }
            set
            {
                if (m_content != null)
                    Children.Remove(m_content);
                m_content = value;
                if (m_content != null)
                {
                    m_content.IsEnabled = m_editable;
                    Children.Add(m_content);
                }
            }
        }
    }
}

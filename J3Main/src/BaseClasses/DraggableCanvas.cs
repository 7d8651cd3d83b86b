/*
 * Draws a tree of positioned nodes as bordered name boxes on a WPF canvas and lets the user drag
 * them, writing each move back into the node's own coordinates. Assigning ItemsSource rebuilds
 * every box through Redraw and AddNode, which walk each root and then its Children depth-first. A
 * left press on a box selects its node and captures the mouse on the canvas. Each mouse move then
 * shifts the node by the pointer's travel, and releasing the left button ends the drag. The
 * dragged box and the last pointer position are the only state these handlers share.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace J3Main.BaseClasses
{
    /// <summary>
    /// 캔버스 위 노드 (BOM 설계, 작업장 배치도). Written from its callers (bomdesignmanageuc, MakeMapManageUC); the first
    /// commit has no file of it. iCLeft/iCTop/iCWidth/iCHeight place the node on a canvas of CanvasWidth x CanvasHeight;
    /// pic is the picture of the map; Children holds the sub-nodes.
    /// </summary>
    public class CanvasTreeDataObject
    {
        /// <summary>
        /// Children starts here as an empty collection and has no setter, so it is never null;
        /// sub-nodes are added to it rather than replacing it.
        /// </summary>
        public CanvasTreeDataObject(int id, string name, int lv, int parent_code, string code2, double left, double top, double width, double height,
            double canvasWidth, double canvasHeight, string pic)
        {
            Id = id;
            this.name = name;
            this.lv = lv;
            this.parent_code = parent_code;
            this.code2 = code2;
            iCLeft = left;
            iCTop = top;
            iCWidth = width;
            iCHeight = height;
            CanvasWidth = canvasWidth;
            CanvasHeight = canvasHeight;
            this.pic = pic;
            Children = new ObservableCollection<CanvasTreeDataObject>();
        }

        public int Id { get; set; }
        public string name { get; set; }
        public int lv { get; set; }
        public int parent_code { get; set; }
        public string code2 { get; set; }
        public double iCLeft { get; set; }
        public double iCTop { get; set; }
        public double iCWidth { get; set; }
        public double iCHeight { get; set; }
        public double CanvasWidth { get; set; }
        public double CanvasHeight { get; set; }
        public string pic { get; set; }
        public ObservableCollection<CanvasTreeDataObject> Children { get; }
    }

    /// <summary>
    /// 노드(CanvasTreeDataObject)를 끌어 옮기는 캔버스. ItemsSource의 노드와 그 하위 노드를 각 위치에 이름 상자로 그리고,
    /// 끌면 노드의 iCLeft/iCTop이 바뀐다. 누른 노드가 SelectedItem.
    /// </summary>
    public class DraggableCanvas : Canvas
    {
        /// <summary>
        /// The callback runs only when the property gets a new value; adding or removing nodes in
        /// the same collection raises no change here, so it does not redraw.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(ObservableCollection<CanvasTreeDataObject>),
            typeof(DraggableCanvas), new PropertyMetadata(null, (d, e) => ((DraggableCanvas)d).Redraw()));

        public ObservableCollection<CanvasTreeDataObject> ItemsSource
        {
            get { return (ObservableCollection<CanvasTreeDataObject>)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        /// <summary>
        /// Holds the Tag (node) of the box pressed last; neither Redraw nor the button release
        /// clears it.
        /// </summary>
        public object SelectedItem { get; set; }

        /// <summary>
        /// Box being dragged, from the press until the left button is released; null means no drag
        /// is in progress, and OnMouseMove then does nothing.
        /// </summary>
        private Border m_dragBox;
        /// <summary>
        /// Pointer position at the previous move, in canvas coordinates; each move adds only the
        /// travel since this point.
        /// </summary>
        private Point m_dragStart;

        private void Redraw()
        {
            // Clearing first drops every old box together with its press handler; a null source
            // leaves the canvas empty.
            Children.Clear();
            if (ItemsSource != null)
                foreach (CanvasTreeDataObject node in ItemsSource)
                    AddNode(node);
        }

        private void AddNode(CanvasTreeDataObject _node)
        {
            // The box keeps its node in Tag so the press and move handlers can get back to it and
            // change its coordinates.
            Border box = new Border
            {
                Tag = _node,
                BorderBrush = Brushes.Gray,
                BorderThickness = new Thickness(1),
                Background = Brushes.White,
                Child = new TextBlock { Text = _node.name, Margin = new Thickness(2) }
            };
            // Zero or negative sizes leave Width and Height unset, so the box sizes itself to fit
            // its name.
            if (_node.iCWidth > 0) box.Width = _node.iCWidth;
            if (_node.iCHeight > 0) box.Height = _node.iCHeight;
            // Positions are used as they are, relative to the canvas; a child box is not offset by
            // its parent's position.
            SetLeft(box, _node.iCLeft);
            SetTop(box, _node.iCTop);
            box.MouseLeftButtonDown += Box_MouseLeftButtonDown;
            Children.Add(box);

            // Children are added after their parent, depth-first, so in the panel's drawing order
            // a child box sits above its parent where the two overlap.
            foreach (CanvasTreeDataObject child in _node.Children)
                AddNode(child);
        }

        private void Box_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            m_dragBox = (Border)sender;
            m_dragStart = e.GetPosition(this);
            SelectedItem = m_dragBox.Tag;
            // Capturing on the canvas keeps move and release events coming here even when the
            // pointer leaves the box or the canvas, so OnMouseMove and OnMouseLeftButtonUp see the
            // whole drag.
            CaptureMouse();
            // Marking the press handled stops it from bubbling on to the canvas.
            e.Handled = true;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Moves without a pressed box, or after the left button has been let go, are ignored.
            if (m_dragBox == null || e.LeftButton != MouseButtonState.Pressed)
                return;

            Point pos = e.GetPosition(this);
            CanvasTreeDataObject node = (CanvasTreeDataObject)m_dragBox.Tag;
            // Worked example: a press at (100, 50) and a move to (112, 45) add 12 to iCLeft and -5
            // to iCTop, and the box is placed at the new values.
            node.iCLeft += pos.X - m_dragStart.X;
            node.iCTop += pos.Y - m_dragStart.Y;
            SetLeft(m_dragBox, node.iCLeft);
            SetTop(m_dragBox, node.iCTop);
            // Resetting the start point makes the next move add only its own step, so the steps do
            // not pile up.
            m_dragStart = pos;
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            // Releasing the capture taken in Box_MouseLeftButtonDown returns mouse input to normal
            // hit testing.
            m_dragBox = null;
            ReleaseMouseCapture();
        }
    }
}

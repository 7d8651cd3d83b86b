/*
 * Captures a WPF Border placed on a Canvas as drawing data: its rectangle on the canvas, a fill
 * brush and an outline pen, plus a wrapped text or image object when the Border's child is a
 * TextBlock or an Image. The constructor reads all of this once. Later changes to the Border's
 * position, size or brushes do not reach Rect, Brush or Pen.
 */
#region Using Derective

using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;

using Microsoft.Win32;

using DevExpress.Xpf.LayoutControl;

using MjLib;
using System.Windows.Media;
using J3Main.UserControls;

#endregion

namespace J3Main.BaseClasses
{
    public class CanvasObjectBorder
    { 
        private Border _BorderObj;
        public CanvasObjectImage InnerImage { get; }
        public System.Windows.Media.Brush Brush { get; internal set; }
        public System.Windows.Media.Pen Pen { get; internal set; }
        public System.Windows.Rect Rect { get; internal set; }
        public CanvasObjectText InnerText { get; }
        public CanvasObjectBorder(Border BorderObj)
        {
            _BorderObj = BorderObj;

            double x = Canvas.GetLeft(BorderObj);
            double y = Canvas.GetTop(BorderObj);
            double width = BorderObj.Width;
            double height = BorderObj.Height;
            // Canvas.GetLeft and GetTop return NaN when the attached property was never set, so
            // those fall back to 0. Width and Height are copied as they are.
            Rect = new System.Windows.Rect(
                double.IsNaN(x) ? 0 : x,
                double.IsNaN(y) ? 0 : y,
                width,
                height
            );

            Brush = BorderObj.Background ?? System.Windows.Media.Brushes.Transparent;
            // Only the left thickness sets the pen width, so a border with uneven sides is drawn
            // with one uniform width. A null BorderBrush becomes black, and a null Background
            // becomes transparent.
            Pen = new System.Windows.Media.Pen(
                BorderObj.BorderBrush ?? System.Windows.Media.Brushes.Black,
                BorderObj.BorderThickness.Left // 좌우상하 중 하나 대표
            );

            // 내부 텍스트 처리
            Thickness padding = BorderObj.Padding;

            if (BorderObj.Child is TextBlock childText)
            {
                // The text object first takes its own canvas position, then Position is
                // overwritten with the border's top-left corner shifted by the padding. For
                // example, a Rect at (10,20) with padding Left 4 and Top 2 gives (14,22).
                CanvasObjectText cot = new CanvasObjectText(childText, Rect);

                cot.Position= new System.Windows.Point(
                    Rect.X + padding.Left,
                    Rect.Y + padding.Top
                );

                InnerText = cot;
            }
            else if (BorderObj.Child is Image childImage)
            {
                // At most one of InnerText and InnerImage is set. For any other child, or no
                // child, both stay null.
                InnerImage = new CanvasObjectImage(childImage);
            }

        }
        public Border BorderObj => _BorderObj;
    }
}

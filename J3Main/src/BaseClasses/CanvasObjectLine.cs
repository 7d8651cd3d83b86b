/*
 * Copies a WPF Line's endpoints and stroke into a point pair and a Pen once, at construction, so
 * later changes to the Line are not reflected.
 */
#region Using Derective

using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;

using Microsoft.Win32;

using DevExpress.Xpf.LayoutControl;

using MjLib;
using System.Windows.Shapes;
using System.Windows.Media;
using J3Main.UserControls;

#endregion

namespace J3Main.BaseClasses
{
    public class CanvasObjectLine
    {
        private Line _lineObj;

        public CanvasObjectLine(Line lineObj)
        {
            _lineObj = lineObj;

            // The points come from X1/Y1 and X2/Y2 only, so any Canvas.Left or Canvas.Top offset
            // on the Line is not added.
            StartPoint = new Point(_lineObj.X1, _lineObj.Y1);
            EndPoint = new Point(_lineObj.X2, _lineObj.Y2);

            // A Line with no Stroke gets a black pen.
            Pen = new System.Windows.Media.Pen(
                _lineObj.Stroke ?? System.Windows.Media.Brushes.Black,
                _lineObj.StrokeThickness
            );
        }
        public Line lineObj => _lineObj;
        public System.Windows.Point EndPoint { get; internal set; }
        public System.Windows.Point StartPoint { get; internal set; }
        public System.Windows.Media.Pen Pen { get; internal set; }
    }
}

/*
 * Walks a WPF visual tree depth-first and lazily yields every descendant of type T below the given
 * parent. A match is yielded before its own descendants, and the parent itself is never yielded.
 */
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using MjLib;
using J3Main.BaseClasses;
using J3Main.Modules;
using MjWpfControls;
using MjWpfForms;
using MjWpfForms.Docs;
using Newtonsoft.Json;
using MjLib.Net;

namespace J3Main
{
	public partial class BuySaleTypeReportUC : MdiChildCommon
    {
        private IEnumerable<T> FindVisualChildren<T>(DependencyObject parent) where T : DependencyObject
        {
            var childrenCount = VisualTreeHelper.GetChildrenCount(parent);
            for (var i = 0; i < childrenCount; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                if (child is T)
                {
                    var foundChild = child as T;                    
                    yield return foundChild;
                }
                // Recursion goes into every child, matched or not, so matches nested inside other
                // matches are also found; each tree level adds one nested iterator.
                foreach (var childOfChild in FindVisualChildren<T>(child))
                    yield return childOfChild;
            }
        }
    }
}

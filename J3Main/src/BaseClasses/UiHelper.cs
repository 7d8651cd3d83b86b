/*
 * Runs the current thread's pending dispatcher work by pushing a nested frame that a
 * Background-priority callback then ends.
 */
using System;
using DevExpress.Xpf.Core;
using System.Windows;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Docking;
using System.Windows.Interop;
using DevExpress.Xpf.Docking.Base;
using System.Windows.Controls;
using System.Windows.Threading;
using MjLib;

namespace J3Main.BaseClasses
{
    public static class UiHelper
    {
        public static void DoEvents()
        {
            DispatcherFrame frame = new DispatcherFrame();
            // Because Background is a low priority, ExitFrames runs only after queued
            // higher-priority items, such as input and rendering, have been processed.
            Dispatcher.CurrentDispatcher.BeginInvoke(
                DispatcherPriority.Background, (DispatcherOperationCallback)ExitFrames, frame);
            // Blocks in a nested message loop until ExitFrames sets Continue to false.
            Dispatcher.PushFrame(frame);
        }

        private static Object ExitFrames(object f)
        {
            ((DispatcherFrame)f).Continue = false;
            return null;
        }
    }
}

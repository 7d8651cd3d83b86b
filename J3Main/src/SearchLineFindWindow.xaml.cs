/*
 * Shows a small find box over an MDI child window and raises SearchRequested with the typed text
 * when the user clicks Find, presses F2, or presses Enter in the text box. After construction,
 * SetCaller must be called: it reads the child's screen rectangle, places the box near the child's
 * bottom-right corner, and subscribes to the child's events. Those events keep the box in step
 * with the child: a move repositions it, tab deactivation hides it, and a layout change or the
 * child closing closes it. While the user drags the box, Window_LocationChanged clamps it inside
 * the cached rectangle. Per-caller settings are restored on load and saved on closing.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.ComponentModel;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Docking;

namespace J3Main {
    public partial class SearchLineFindWindow : Window {
        /// <summary>
        /// The key combines this window's type name with the caller's ToString, so each caller
        /// keeps its own saved settings; they are read in Window_Loaded and written in
        /// Window_Closing.
        /// </summary>
        IConfigManager m_cfgForm;
        public MdiChildCommon m_Caller { get; private set; }
        /// <summary>
        /// The caller's screen rectangle in device-independent units, written only by
        /// UpdateOwnerBounds; it is used both to place the box and to clamp it while it is dragged.
        /// </summary>
        Rect _ownerBounds;
        /// <summary>
        /// Receives the search box text; Window_Closing clears it so handlers are dropped when the
        /// box closes.
        /// </summary>
        public event Action<string> SearchRequested;

        public SearchLineFindWindow(MdiChildCommon mdiChild) {
            this.InitializeComponent();

            this.m_Caller = mdiChild;
            // Sharing the caller's owner keeps the find box above that same top-level window.
            this.Owner = this.m_Caller.Owner;

            this.m_cfgForm = GMod.GetUserConfig(this.GetType().Name + "_" + m_Caller.ToString(), 1);

            // Hooked in the constructor, so any move from then on is clamped against whatever
            // _ownerBounds holds at that moment.
            this.LocationChanged += Window_LocationChanged;
        }

        private void Window_ContentRendered(object sender, EventArgs e) {
            txtSearchBox.Focus();
        }

        /// <summary>
        /// Bounds are read before positioning because UpdateFindWindowPosition uses only the cached
        /// rectangle, and Manual startup stops WPF from overriding Left and Top. Unsubscribing on
        /// Closed stops the caller from calling handlers on a closed window.
        /// </summary>
        public void SetCaller() {
            this.UpdateOwnerBounds(m_Caller);
            this.WindowStartupLocation = WindowStartupLocation.Manual;
            this.UpdateFindWindowPosition();

            this.RegisterEvents();
            this.Closed += (s, e) => this.UnregisterEvents();
        }

        private void RegisterEvents() {
            m_Caller.LayoutChanged        += this.OnLayoutChanged;
            m_Caller.LocationChanged      += this.OnLocationChanged;
            m_Caller.MdiTabActivated      += this.OnMdiTabActivated;
            m_Caller.MdiTabDeActivated    += this.OnMdiTabDeActivated; 
            m_Caller.Closing              += this.OnMdiChildClosing;
        }

        private void UnregisterEvents() {
            m_Caller.LayoutChanged        -= this.OnLayoutChanged;
            m_Caller.LocationChanged      -= this.OnLocationChanged;
            m_Caller.MdiTabActivated      -= this.OnMdiTabActivated;
            m_Caller.MdiTabDeActivated    -= this.OnMdiTabDeActivated;
            m_Caller.Closing              -= this.OnMdiChildClosing;
        }

        /// <summary>
        /// Each caller handler acts only while the window is loaded; here a layout change closes
        /// the box instead of repositioning it.
        /// </summary>
        private void OnLayoutChanged(object sender, EventArgs e) {
            if(this != null && this.IsLoaded) {
                Close();
            }
        }

        /// <summary>
        /// The rectangle is re-read before repositioning, because the cached one still holds the
        /// old location.
        /// </summary>
        private void OnLocationChanged(object sender, EventArgs e) {
            if(this != null && this.IsLoaded) {
                this.UpdateOwnerBounds(m_Caller);
                this.UpdateFindWindowPosition();
            }
        }

        /// <summary>
        /// Activating or deactivating the tab only shows or hides the box, so the search text
        /// survives switching tabs.
        /// </summary>
        private void OnMdiTabActivated(object sender, EventArgs e) {
            if(this != null && this.IsLoaded) { this.Visibility = Visibility.Visible; }
        }

        private void OnMdiTabDeActivated(object sender, EventArgs e) {
            if(this != null && this.IsLoaded) { this.Visibility = Visibility.Hidden;  }
        }

        private void OnMdiChildClosing(object sender, EventArgs e) {
            if(this != null && this.IsLoaded) {
                Close();
            }
        }

        /// <summary>
        /// PointToScreen gives device pixels, which are converted to device-independent units to
        /// match Left and Top, so the rectangle can be compared with this window's position directly.
        /// </summary>
        private void UpdateOwnerBounds(MdiChildCommon mdiChild) {
            Point topLeft = mdiChild.PointToScreen(new Point(0, 0));
            PresentationSource source = PresentationSource.FromVisual(mdiChild);
            if(source != null && source.CompositionTarget != null) {
                topLeft = source.CompositionTarget.TransformFromDevice.Transform(topLeft);
            }

            _ownerBounds = new Rect(
                topLeft.X,
                topLeft.Y,
                mdiChild.ActualWidth,
                mdiChild.ActualHeight
            );
        }

        /// <summary>
        /// Pins the box 10 units in from the caller's bottom-right corner, e.g. bounds Left 100,
        /// Width 800 and box Width 300 give Left = 100 + 800 - 300 - 10 = 590.
        /// </summary>
        private void UpdateFindWindowPosition() {
            this.Left = _ownerBounds.Left + _ownerBounds.Width - this.Width - 10;
            this.Top = _ownerBounds.Top + _ownerBounds.Height - this.Height - 10;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e) {
            // If the shared load step reports failure, the window closes at once.
            if(GMod.WindowLoadedCommon(this, m_cfgForm) == false) {
                Close();
                return;
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e) {
            this.SearchRequested = null;
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        /// <summary>
        /// Escape and F2 act only with no modifier keys and go through the buttons, so the same
        /// click handlers run as for a mouse click.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e) {
            switch(e.Key) {
                case Key.Escape: {
                    if(e.KeyboardDevice.Modifiers == ModifierKeys.None) {
                        J3Main.Modules.ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
                }
                case Key.F2: {
                    if(e.KeyboardDevice.Modifiers == ModifierKeys.None) {
                        J3Main.Modules.ControlsUtil.PerformClick(btnFind);
                        e.Handled = true;
                    }
                    break;
                }
                default: break;
            }
        }

        private void btnFind_Click(object sender, RoutedEventArgs e) {
            if (SearchRequested != null) { SearchRequested(txtSearchBox.Text); }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e) {
            Close();
        }

        /// <summary>
        /// Enter raises the same search as the Find button but leaves the key unhandled.
        /// </summary>
        private void txtSearchBox_PreviewKeyDown(object sender, KeyEventArgs e) {
            if (e.Key == Key.Return) {
                if (SearchRequested != null) { SearchRequested(txtSearchBox.Text); }
            }
        }
        
        /// <summary>
        /// Clamps the box inside the caller, e.g. bounds 100 to 900 horizontally, box Width 300
        /// dragged to Left 700: 700 + 300 &gt; 900, so Left becomes 600. The right and bottom
        /// checks use the original left and top and run last, so they win when the box is larger
        /// than the bounds.
        /// </summary>
        private void Window_LocationChanged(object sender, EventArgs e) {
            double left = this.Left;
            double top = this.Top;

            if(left < _ownerBounds.Left) { this.Left = _ownerBounds.Left; }
            if(top < _ownerBounds.Top) { this.Top = _ownerBounds.Top; }

            if(left + this.Width > _ownerBounds.Right) { this.Left = _ownerBounds.Right - this.Width; }
            if(top + this.Height > _ownerBounds.Bottom) { this.Top = _ownerBounds.Bottom - this.Height; }
        }
    }
}

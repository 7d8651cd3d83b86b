/*
 * Base class for tab screens hosted in a DevExpress DocumentPanel. It turns size, layout and
 * docking events into its own LocationChanged, LayoutChanged, Closing, MdiTabActivated,
 * MdiTabDeActivated and ContentRendered events. SetPanel hooks the docking-manager handlers only
 * for events that already have subscribers at that moment, so subscribers must attach before
 * SetPanel is called. When the panel is allowed to close, the Closing path unhooks those handlers
 * again. LoadedCommon and ClosingCommon write access logs, and BugFixGridFocus moves focus from a
 * screen's first tab-stop control into a grid editor.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Docking;

namespace J3Main
{
    /// <summary>
    /// MDI 탭 화면의 공통 기반 클래스입니다.
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public class MdiChildCommon : UserControl
    {
        /// <summary>
        /// Panel this screen lives in, set by SetPanel. Every docking handler compares the event's
        /// item against it, because the layout manager raises those events for all panels, not just
        /// this one.
        /// </summary>
        private DocumentPanel m_panel;
        /// <summary>
        /// Cached by the first BugFixGridFocus call that finds focus in this scope; later calls
        /// keep this value and ignore their own argument.
        /// </summary>
        private IInputElement m_firstTabStopControl;

        /// <summary>
        /// 현재 컨트롤의 타이틀 텍스트입니다.
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// XAML에서 주는 타이틀 (Title과 같다)
        /// </summary>
        public string Caption { get { return Title; } set { Title = value; } }
        /// <summary>
        /// 현재 컨트롤의 Owner(Parent) 윈도우입니다..
        /// </summary>
        public Window Owner { get; set; }

        public MdiChildCommon()
        {
            // Makes the control its own focus scope, so FocusManager.GetFocusedElement(this) in
            // BugFixGridFocus reports the element focused inside this screen.
            this.SetValue(FocusManager.IsFocusScopeProperty, true);

            // 크기 변경 또는 위치 변경 시 발생
            this.SizeChanged += OnSizeOrLocationChanged;
            // LayoutUpdated fires after every layout pass anywhere in the tree, so OnLayoutUpdated
            // filters it down to passes that actually moved this control.
            this.LayoutUpdated += OnLayoutUpdated;
        }

        /// <summary>
        /// Last origin seen by OnLayoutUpdated; it starts at (0,0), so a screen whose first origin
        /// is (0,0) raises no LayoutChanged on the first pass.
        /// </summary>
        private Point _previousLocation;
        private void OnLayoutUpdated(object sender, EventArgs e)
        {
            // Translates this control's (0,0) corner with a null target; e.g. a tab moved from
            // (0,30) to (400,30) yields a new point and raises LayoutChanged once, while later
            // passes at (400,30) raise nothing.
            var locationChanged = TranslatePoint(new Point(), null);
            // Location 변경 시 반응
            if (_previousLocation != locationChanged)
            {
                _previousLocation = locationChanged;
                OnLayoutChanged();
            }
        }

        /// <summary>
        /// 탭 이동 or 탭 메뉴에서 컨트롤 이동 시 값이 변경될 수 있는 탭에 고정된 속성 변경을 위해 사용됨.
        /// </summary>
        public event EventHandler LayoutChanged;

        protected virtual void OnLayoutChanged()
        {
            if (LayoutChanged != null)
            {
                LayoutChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 탭이 Close될 때 발생 할 이벤트를 정의합니다.
        /// </summary>
        public event ClosingEventHandler Closing;
        /// <summary>
        /// Closing subscribers receive the docking manager's ItemCancelEventArgs, so setting
        /// e.Cancel keeps the tab open.
        /// </summary>
        public delegate void ClosingEventHandler(object sender, ItemCancelEventArgs e);
        public event ContentRenderedEventHandler ContentRendered;
        public delegate void ContentRenderedEventHandler(object sender, EventArgs e);
        /// <summary>
        /// 탭이 활성화될 때 이벤트
        /// </summary>
        public event DockItemActivatedEventHandler MdiTabActivated;
        /// <summary>
        /// 다른 탭이 활성화 될때 이벤트
        /// </summary>
        public event DockItemActivatedEventHandler MdiTabDeActivated;
        /// <summary>
        /// Raised on every SizeChanged, not on moves alone; position changes are reported through
        /// LayoutChanged instead.
        /// </summary>
        public event EventHandler LocationChanged;
        private void OnSizeOrLocationChanged(object sender, EventArgs e)
        {
            OnLocationChanged();
        }
        protected virtual void OnLocationChanged()
        {
            if (LocationChanged != null)
            {
                LocationChanged(this, EventArgs.Empty);
            }
        }
        /// <summary>
        /// 초기화
        /// </summary>
        /// <param name="_panel">DocumentPanel</param>
        /// <param name="_owner">Owner</param>
        public void SetPanel(DocumentPanel _panel, Window _owner)
        {
            m_panel = _panel;            
            this.Owner = _owner;

            // Close 이벤트를 설정한 경우 처리
            if (Closing != null)
            {
                // Without a panel no docking handler is hooked, so Closing, MdiTabActivated and
                // MdiTabDeActivated never fire for this screen.
                if (m_panel != null)
                {
                    dockItemCancelEventHandler = new DockItemCancelEventHandler(MdiChildCommon_DockItemClosing);
                    // The delegate is stored so that exact instance can be removed again in
                    // MdiChildCommon_DockItemClosing.
                    m_panel.GetDockLayoutManager().DockItemClosing += dockItemCancelEventHandler;
                }
            }

            // Tab Active 이벤트를 설정한 경우 처리
            if (MdiTabActivated != null || MdiTabDeActivated != null)
            {
                if (m_panel != null)
                {
                    dockItemActivated = new DockItemActivatedEventHandler(MdiChildCommon_DockItemActivated);
                    m_panel.GetDockLayoutManager().DockItemActivated += dockItemActivated;
                }
            }

            // Loaded is attached on every call; its handler is what schedules ContentRendered.
            this.Loaded += new RoutedEventHandler(MdiChildCommon_Loaded);
        }

        /// <summary>
        /// 화면이 로딩된 후 발생하는 이벤트
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            Modules.ControlsUtil.RemoveRoutedEventHandlers(this, Control.LoadedEvent);
            if (this.ContentRendered != null) //컨텐츠가 모두 표시된 시점에 발생됨.
            {
                // ContextIdle is below the layout and render priorities, so the callback runs
                // after the work already queued for showing the content; it is only scheduled if
                // ContentRendered had subscribers when Loaded fired.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    startContentRendered();
                }), System.Windows.Threading.DispatcherPriority.ContextIdle, null);
            }
        }

        private void startContentRendered()
        {
            // Closes the shared loading dialog, if one is open, before handing control to the
            // ContentRendered subscribers.
            if (MainWindow.LoadingDialog != null)
                MainWindow.LoadingDialog.Close();
            ContentRendered(this, new EventArgs());
        }

        private void MdiChildCommon_DockItemClosing(object sender, ItemCancelEventArgs e)
        {
            // 닫힘 시 MDI Child Close 처리
            if (m_panel == e.Item)
            {
                // Only the closing of this screen's own panel is handled; closing any other panel
                // leaves the handlers in place.
                if (this.Closing != null)
                {
                    // Handlers run before the unhooking, and the unhooking is skipped when a
                    // handler sets e.Cancel.
                    this.Closing(sender, e);
                    if (e.Cancel)
                    {
                        return;
                    }

                    // Each unhook repeats the checks SetPanel used, so only delegates that were
                    // actually added are removed.
                    if (Closing != null)
                    {
                        if (m_panel != null)
                        {
                            if (dockItemCancelEventHandler != null)
                            {
                                m_panel.GetDockLayoutManager().DockItemClosing -= dockItemCancelEventHandler;
                            }
                        }
                    }

                    if (MdiTabActivated != null || MdiTabDeActivated != null)
                    {
                        if (m_panel != null)
                        {
                            if (dockItemActivated != null)
                            {
                                m_panel.GetDockLayoutManager().DockItemActivated -= dockItemActivated;
                            }
                        }
                    }
                }
            }
        }

        void MdiChildCommon_DockItemActivated(object sender, DockItemActivatedEventArgs e)
        {
            // Switching from tab A to tab B raises one activation: on A's screen OldItem is A and
            // MdiTabDeActivated fires, on B's screen Item is B and MdiTabActivated fires. Because
            // of the else-if, a screen that is the new item but has no MdiTabActivated subscriber
            // falls through to the OldItem check.
            if (m_panel == e.Item && this.MdiTabActivated != null)
            {
                this.MdiTabActivated(sender, e);
            }
            else if (e.OldItem != null && m_panel == e.OldItem)
            {
                if (this.MdiTabDeActivated != null)
                {
                    this.MdiTabDeActivated(sender, e);
                }
            }
        }

        /// <summary>
        /// Kept so the same delegate instances can be unsubscribed; they stay null when SetPanel
        /// hooked nothing.
        /// </summary>
        private DevExpress.Xpf.Docking.Base.DockItemCancelEventHandler dockItemCancelEventHandler;
        private DevExpress.Xpf.Docking.Base.DockItemActivatedEventHandler dockItemActivated;

        public void Close()
        {
            // Closing goes through the layout manager's DockController; nothing happens when no
            // panel was supplied or the manager has no controller.
            if (m_panel != null && m_panel.GetDockLayoutManager().DockController != null)
                m_panel.GetDockLayoutManager().DockController.Close(m_panel);
        }

        /// <summary>
        /// 윈도우 로딩 이벤트
        /// </summary>
        public bool LoadedCommon(IConfigManager _cfgFile = null)
        {
            // The USB key check runs only for USB-key logins; when it fails, a message is shown
            // and application shutdown is requested.
            if (GVar.License.IsUsbKeyLogin && !BaseClasses.ModDBKey.CheckUsbLockYn(53))
            {
                MessageBox.Show(Properties.Resources.Str06394 + "\n\n" + Properties.Resources.Str06393, Properties.Resources.Str01055);
                System.Windows.Application.Current.Shutdown();
            }

            // 화면 접근 로그
            GVar.Db.MsgLogWrite(string.Format("#[LOAD] {0}({1})", GetType().Name, Title));
            GMod.WriteUserLog(Title);

            // When AddonToolSmart is on, a Button named btnExcel in this screen's namescope is
            // collapsed; screens without such a button are left as they are.
            if (GVar.ConfigDB.AddonToolSmart)
            {
                // 엑셀 버튼 숨김
                object item = this.FindName("btnExcel");
                if (item != null && item is Button)
                {
                    (item as Button).Visibility = Visibility.Collapsed;
                }
            }

            // Always returns true.
            return true;
        }

        /// <summary>
        /// 윈도우 Closing 이벤트
        /// </summary>
        public void ClosingCommon(IConfigManager _cfgFile = null)
        {
            // 화면 접근 로그
            GVar.Db.MsgLogWrite(string.Format("#[CLOSE] {0}({1})", GetType().Name, Title));
        }

        /// <summary>
        /// 첫 번째 탭 정지 컨트롤에 포커스가 있고 그리드에 행이 있으면 그리드로 포커스를 옮기고 편집기를 표시합니다.
        /// </summary>
        public void BugFixGridFocus(MjDataGrid _datagrid, IInputElement _firstTabStopControl)
        {
            // Focus is read within this control's own focus scope, set up in the constructor; when
            // nothing is focused there, nothing is moved.
            IInputElement focusedControl = FocusManager.GetFocusedElement(this);
            if (focusedControl == null)
            {
                return;
            }

            if (m_firstTabStopControl == null)
            {
                m_firstTabStopControl = _firstTabStopControl;
            }

            // Focus moves only when it sits on the cached first tab-stop control and the grid
            // shows at least one row; then an editor is opened on the table view unless one is
            // already active.
            if (focusedControl == m_firstTabStopControl && _datagrid.VisibleRowCount > 0)
            {
                _datagrid.Focus();
                var s = _datagrid.View as TableView;
                if (s.ActiveEditor == null)
                {
                    s.ShowEditor();
                }
            }    
        }
    }
}

// ControlsUtil: J3Main's control helpers (the first commit has none), written from their callers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using J3Main.BaseClasses;
using MjLib;

namespace J3Main.Modules
{
    static class ControlsUtil
    {
        /// <summary>
        /// A view built in code: each element field is named after its field and registered in a new name scope of _owner, as x:Name would.
        /// </summary>
        public static void RegisterFieldNames(FrameworkElement _owner)
        {
            NameScope.SetNameScope(_owner, new NameScope());
            foreach (FieldInfo field in _owner.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
            {
                if (!(field.GetValue(_owner) is FrameworkElement element)) continue;
                element.Name = field.Name;
                _owner.RegisterName(field.Name, element);
            }
        }

        /// <summary>
        /// 버튼 클릭을 코드에서 발생시킨다. (사용 불가 버튼은 무시)
        /// </summary>
        public static void PerformClick(this ButtonBase _button)
        {
            if (_button.IsEnabled == false)
                return;

            _button.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent, _button));
            if (_button.Command != null && _button.Command.CanExecute(_button.CommandParameter))
                _button.Command.Execute(_button.CommandParameter);
        }

        /// <summary>
        /// 버튼의 드롭다운 메뉴 중 _item을 누른 것으로 한다 (PerformClick(MenuItem)과 같다; 버튼이 사용 불가면 무시).
        /// </summary>
        public static void PerformClick(this ButtonBase _button, System.Windows.Controls.MenuItem _item)
        {
            // Both the button and the item must allow it: a disabled button or a null item stops
            // here, and the MenuItem overload then checks the item's own IsEnabled.
            if (_button.IsEnabled == false || _item == null)
                return;
            _item.PerformClick();
        }

        /// <summary>
        /// 메뉴 클릭을 코드에서 발생시킨다. (사용 불가 메뉴는 무시)
        /// </summary>
        public static void PerformClick(this System.Windows.Controls.MenuItem _menu)
        {
            if (_menu.IsEnabled == false)
                return;

            _menu.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.MenuItem.ClickEvent, _menu));
            if (_menu.Command != null && _menu.Command.CanExecute(_menu.CommandParameter))
                _menu.Command.Execute(_menu.CommandParameter);
        }

        /// <summary>
        /// 매입/매출 화면 구분용 배경색.
        /// </summary>
        public static void SetDocumentPanelBackground(this FrameworkElement _panel, BizMode _bizMode, bool _isGradient = false)
        {
            Color color;
            switch (_bizMode)
            {
                case BizMode.BUY: color = Color.FromRgb(0xFF, 0xF0, 0xF0); break;
                case BizMode.SALE: color = Color.FromRgb(0xF0, 0xF4, 0xFF); break;
                default: color = Color.FromRgb(0xF4, 0xF4, 0xF4); break;
            }
            SetBackground(_panel, _isGradient ? (Brush)new LinearGradientBrush(Colors.White, color, 90) : new SolidColorBrush(color));
        }

        /// <summary>
        /// Belnenor 화면의 배경색(매입/매출/공통).
        /// </summary>
        public static void SetDocumentPanelBackground_Belnenor(this FrameworkElement _panel, BizMode _bizMode, bool _isGradient = false)
        {
            // BOTH gets its own pale green; every other mode falls back to the shared colours
            // above.
            if (_bizMode == BizMode.BOTH)
            {
                Color color = Color.FromRgb(0xF0, 0xFA, 0xF0);
                SetBackground(_panel, _isGradient ? (Brush)new LinearGradientBrush(Colors.White, color, 90) : new SolidColorBrush(color));
                return;
            }
            SetDocumentPanelBackground(_panel, _bizMode, _isGradient);
        }

        /// <summary>
        /// Only Panel, Control and Border have a Background set here; any other element is left as
        /// it is without an error.
        /// </summary>
        private static void SetBackground(FrameworkElement _element, Brush _brush)
        {
            if (_element is Panel) ((Panel)_element).Background = _brush;
            else if (_element is Control) ((Control)_element).Background = _brush;
            else if (_element is Border) ((Border)_element).Background = _brush;
        }

        /// <summary>
        /// 화면에 그려진 자식 컨트롤(Visual Tree)을 모두 찾는다.
        /// </summary>
        public static IEnumerable<T> FindVisualChildren<T>(DependencyObject _parent) where T : DependencyObject
        {
            if (_parent == null)
                yield break;

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(_parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(_parent, i);
                if (child is T)
                    yield return (T)child;

                foreach (T grandChild in FindVisualChildren<T>(child))
                    yield return grandChild;
            }
        }

        /// <summary>
        /// 아직 그려지지 않은 화면에서도 자식 컨트롤을 찾는다(Logical Tree).
        /// </summary>
        public static IEnumerable<T> FindVisualChildren_Ver2<T>(DependencyObject _parent) where T : DependencyObject
        {
            if (_parent == null)
                yield break;

            foreach (object child in LogicalTreeHelper.GetChildren(_parent))
            {
                DependencyObject depChild = child as DependencyObject;
                if (depChild == null)
                    continue;

                if (depChild is T)
                    yield return (T)depChild;

                foreach (T grandChild in FindVisualChildren_Ver2<T>(depChild))
                    yield return grandChild;
            }
        }

        /// <summary>
        /// Starts at the parent, so _child itself never matches, and walks up until an ancestor of
        /// type T is found; returns null for a null child or when no ancestor matches.
        /// </summary>
        public static T FindVisualParent<T>(DependencyObject _child) where T : DependencyObject
        {
            DependencyObject parent = _child == null ? null : VisualTreeHelper.GetParent(_child);
            while (parent != null && !(parent is T))
                parent = VisualTreeHelper.GetParent(parent);

            return parent as T;
        }

        /// <summary>
        /// 엔터(방향키 옵션)로 다음/이전 컨트롤로 포커스 이동. 이동했으면 true.
        /// </summary>
        /// <param name="_isArrowKey">위/아래 방향키로도 이동할지</param>
        public static bool MyMoveFocus(object sender, KeyEventArgs e, bool _isArrowKey = true)
        {
            FocusNavigationDirection direction;
            if (e.Key == Key.Return)
                direction = (Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift ? FocusNavigationDirection.Previous : FocusNavigationDirection.Next;
            else if (_isArrowKey && e.Key == Key.Down)
                direction = FocusNavigationDirection.Next;
            else if (_isArrowKey && e.Key == Key.Up)
                direction = FocusNavigationDirection.Previous;
            else
                return false;

            UIElement element = (sender as UIElement) ?? (Keyboard.FocusedElement as UIElement);
            if (element == null)
                return false;

            return element.MoveFocus(new TraversalRequest(direction));
        }

        /// <summary>
        /// 텍스트 입력 컨트롤을 마우스로 처음 클릭하면 전체 선택되도록 한다.
        /// </summary>
        public static void PreviewMouseLeftButtonDownCommon(object sender, MouseButtonEventArgs e)
        {
            UIElement element = sender as UIElement;
            if (element == null || element.IsKeyboardFocusWithin)
                return;

            e.Handled = true;
            element.Focus();
            if (element is TextBox) ((TextBox)element).SelectAll();
            else if (element is PasswordBox) ((PasswordBox)element).SelectAll();
        }

        /// <summary>
        /// Returns the index of the first checked button, or -1 when none is checked.
        /// </summary>
        public static int GetRadioButtonCheckedIndex(RadioButton[] _radioButtons)
        {
            for (int i = 0; i < _radioButtons.Length; i++)
            {
                if (_radioButtons[i].IsChecked == true)
                    return i;
            }
            return -1;
        }

        public static void SetRadioButtonCheckedIndex(RadioButton[] _radioButtons, int _index)
        {
            // An out-of-range index, -1 included, changes nothing.
            if (_index >= 0 && _index < _radioButtons.Length)
                _radioButtons[_index].IsChecked = true;
        }

        public static string GetRadioButtonCheckedText(RadioButton[] _radioButtons)
        {
            // Empty text when no button is checked or its content is null.
            RadioButton checkedButton = _radioButtons.FirstOrDefault(r => r.IsChecked == true);
            return (checkedButton == null || checkedButton.Content == null) ? string.Empty : checkedButton.Content.ToString();
        }

        public static string GetCheckedRadioButtonTag(RadioButton[] _radioButtons)
        {
            RadioButton checkedButton = _radioButtons.FirstOrDefault(r => r.IsChecked == true);
            return (checkedButton == null || checkedButton.Tag == null) ? string.Empty : checkedButton.Tag.ToString();
        }

        /// <summary>
        /// 필드명에 해당하는 입력 컨트롤(이름 = 접두어 + 필드명, 예: txtRc_bcode1 → rc_bcode1)을 찾는다.
        /// </summary>
        public static Control GetControlByFieldName(string _fieldName, DependencyObject _parent)
        {
            if (string.IsNullOrEmpty(_fieldName))
                return null;

            string field = _fieldName.Replace("_", string.Empty);
            foreach (Control ctl in FindVisualChildren_Ver2<Control>(_parent))
            {
                string name = ctl.Name ?? string.Empty;
                int prefixLength = 0;
                while (prefixLength < name.Length && char.IsLower(name[prefixLength]))
                    prefixLength++;

                if (prefixLength > 0 && string.Compare(name.Substring(prefixLength).Replace("_", string.Empty), field, true) == 0)
                    return ctl;
            }
            return null;
        }

        /// <summary>
        /// 이미 열려있는 창(형식, 창 이름)을 찾는다.
        /// </summary>
        public static Window GetExistWindow(Type _windowType, string _windowName = "")
        {
            // The type must match exactly, so a derived window type does not count; an empty name
            // matches any window of that type.
            foreach (Window wnd in Application.Current.Windows)
            {
                if (wnd.GetType() == _windowType && (string.IsNullOrEmpty(_windowName) || wnd.Name == _windowName))
                    return wnd;
            }
            return null;
        }

        /// <summary>
        /// 입력값이 비었으면 메시지를 보이고 true.
        /// </summary>
        public static bool IsEmptyControl(Control _control, string _message, bool _isSetFocus = false)
        {
            // Unsupported control types read as empty text, so they always show the message and
            // return true.
            string text;
            if (_control is TextBox) text = ((TextBox)_control).Text;
            else if (_control is PasswordBox) text = ((PasswordBox)_control).Password;
            else if (_control is ComboBox) text = ((ComboBox)_control).Text;
            else text = string.Empty;

            if (text.Trim() != string.Empty)
                return false;

            MsgBox.ShowExclamation(_control, _message, string.Empty);
            if (_isSetFocus)
                _control.Focus();

            return true;
        }

        /// <summary>
        /// Turning the stop off also sets TabNavigation to None, so Tab skips the control's
        /// children as well; turning it on applies _tabNavigation.
        /// </summary>
        public static void SetTabStop(Control _control, bool _isTabStop, KeyboardNavigationMode _tabNavigation = KeyboardNavigationMode.Continue)
        {
            _control.IsTabStop = _isTabStop;
            KeyboardNavigation.SetTabNavigation(_control, _isTabStop ? _tabNavigation : KeyboardNavigationMode.None);
        }

        /// <summary>
        /// 펼침 단추(Expander 머리글)는 탭 이동에서 뺀다.
        /// </summary>
        public static void SetExpanderTabStopFalse(Expander _expander)
        {
            // ApplyTemplate builds the template first, so the header ToggleButton is in the visual
            // tree before the search.
            _expander.ApplyTemplate();
            foreach (ToggleButton header in FindVisualChildren<ToggleButton>(_expander))
                header.IsTabStop = false;
        }

        /// <summary>
        /// 컨트롤 안의 모든 입력 컨트롤 사용 여부.
        /// </summary>
        public static void EnabledAllControls(DependencyObject _parent, bool _isEnabled)
        {
            // Sets IsEnabled on the first Control found on each branch and does not go further
            // into it; only non-control DependencyObjects are searched deeper.
            foreach (object child in LogicalTreeHelper.GetChildren(_parent))
            {
                if (child is Control)
                    ((Control)child).IsEnabled = _isEnabled;
                else if (child is DependencyObject)
                    EnabledAllControls((DependencyObject)child, _isEnabled);
            }
        }

        public static string GetNumComma(object _value)
        {
            // Unparsable input gives 0 and so "0"; otherwise thousands separators with up to ten
            // decimals, for example 1234567.5 gives "1,234,567.5", using the current culture.
            double value;
            double.TryParse(Convert.ToString(_value), out value);
            return value.ToString("#,##0.##########");
        }

        /// <summary>
        /// 요소에 등록된 라우트 이벤트 처리기를 모두 뗀다.
        /// </summary>
        public static void RemoveRoutedEventHandlers(UIElement _element, RoutedEvent _routedEvent)
        {
            // Reads the element's non-public handler store through reflection; a null store means
            // no handlers were ever added. Only handlers attached to this element for this event
            // are removed.
            PropertyInfo storeProperty = typeof(UIElement).GetProperty("EventHandlersStore", BindingFlags.Instance | BindingFlags.NonPublic);
            object store = storeProperty.GetValue(_element, null);
            if (store == null)
                return;

            MethodInfo getHandlers = store.GetType().GetMethod("GetRoutedEventHandlers", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            RoutedEventHandlerInfo[] handlers = (RoutedEventHandlerInfo[])getHandlers.Invoke(store, new object[] { _routedEvent });
            if (handlers == null)
                return;

            foreach (RoutedEventHandlerInfo info in handlers)
                _element.RemoveHandler(_routedEvent, info.Handler);
        }

        public static void CenterWindowOnPrimaryScreen(Window _window)
        {
            // ActualWidth and ActualHeight are 0 until the window has been laid out, so the set
            // Width and Height are used instead. Example: screen width 1920 and width 800 give
            // Left (1920 - 800) / 2 = 560.
            double width = _window.ActualWidth > 0 ? _window.ActualWidth : _window.Width;
            double height = _window.ActualHeight > 0 ? _window.ActualHeight : _window.Height;

            _window.Left = (SystemParameters.PrimaryScreenWidth - width) / 2;
            _window.Top = (SystemParameters.PrimaryScreenHeight - height) / 2;
        }
    }
}

// Stand-in for DevExpress.Xpf.Core (ThemeManager, DXSplashScreen, DXMessageBox, DefaultStyleKeyHelper...): keeps what is set; draws only plain WPF.
using System;
using System.Windows;

namespace DevExpress.Xpf.Core
{
	public enum TabContentCacheMode { None, CacheAllTabs, CacheTabsOnSelecting }
	public class ValueChangedEventArgs<T> : EventArgs
	{
		public ValueChangedEventArgs(T oldValue, T newValue) { OldValue = oldValue; NewValue = newValue; }
		public T OldValue { get; }
		public T NewValue { get; }
	}

	public static class ThemeManager
	{
		public static readonly DependencyProperty ThemeNameProperty = DependencyProperty.RegisterAttached("ThemeName", typeof(string), typeof(ThemeManager), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));
		public static string GetThemeName(DependencyObject d) => (string)d.GetValue(ThemeNameProperty);
		public static void SetThemeName(DependencyObject d, string value) => d.SetValue(ThemeNameProperty, value);
		/// <summary>
		/// Setting ApplicationThemeName only stores the name here, whereas DevExpress applies that
		/// theme across the application.
		/// </summary>
		public static string ApplicationThemeName { get; set; }
	}

	// Shows the splash window on the calling thread (a plain WPF Window) until Close.
	public static class DXSplashScreen
	{
		static Window splash;
		public static bool IsActive { get; private set; }
		public static void Show<T>() => Show(typeof(T));
		public static void Show(Type splashScreenType)
		{
			IsActive = true;
			splash = typeof(Window).IsAssignableFrom(splashScreenType) ? (Window)Activator.CreateInstance(splashScreenType) : null;
			splash?.Show();
		}
		public static void Close() { IsActive = false; splash?.Close(); splash = null; }
		/// <summary>
		/// SetState and Progress change nothing on the shown window here, whereas DevExpress passes
		/// the state and progress on to the splash screen.
		/// </summary>
		public static void SetState(object state) { }
		public static void Progress(double value) { }
	}

	public static class DXMessageBox
	{
		public static MessageBoxResult Show(string text) => MessageBox.Show(text);
		public static MessageBoxResult Show(string text, string caption) => MessageBox.Show(text, caption);
		public static MessageBoxResult Show(string text, string caption, MessageBoxButton button) => MessageBox.Show(text, caption, button);
		public static MessageBoxResult Show(string text, string caption, MessageBoxButton button, MessageBoxImage icon) => MessageBox.Show(text, caption, button, icon);
		public static MessageBoxResult Show(Window owner, string text, string caption, MessageBoxButton button, MessageBoxImage icon) => MessageBox.Show(owner, text, caption, button, icon);
	}

	public class ContentControlBase : System.Windows.Controls.ContentControl { }

	public class ColumnChooserControl : System.Windows.Controls.Control
	{
		public object Owner { get; set; }
		public System.Collections.IList Columns { get; set; } = new System.Collections.ObjectModel.ObservableCollection<object>();
	}

	public static class DefaultStyleKeyHelper
	{
		static readonly DependencyProperty Key = (DependencyProperty)typeof(FrameworkElement).GetField("DefaultStyleKeyProperty", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).GetValue(null);
		public static void SetDefaultStyleKey(FrameworkElement element, object key) => element.SetValue(Key, key);
		public static object GetDefaultStyleKey(FrameworkElement element) => element.GetValue(Key);
	}
}

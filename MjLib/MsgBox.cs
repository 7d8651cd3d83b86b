// MjLib.MsgBox: the message boxes of the maker's programs (WPF MessageBox with the program's name
// as caption when none is given; the owner is the window of the control given). The methods that
// return nothing name no WPF type, so code that only reports a message can run where WPF is
// missing (Mono); there the text goes to stderr.
using System;
using System.IO;
using System.Windows;

namespace MjLib
{
	public static class MsgBox
	{
		public static void Show(string _msg) { Notify(null, _msg, string.Empty, 0); }

		public static void ShowInformation(string _msg, string _caption = "") { Notify(null, _msg, _caption, 64); }
		public static void ShowInformation(DependencyObject _owner, string _msg, string _caption = "") { Notify(_owner, _msg, _caption, 64); }

		public static void ShowExclamation(string _msg, string _caption = "") { Notify(null, _msg, _caption, 48); }
		public static void ShowExclamation(DependencyObject _owner, string _msg, string _caption = "") { Notify(_owner, _msg, _caption, 48); }

		public static void ShowWarning(string _msg, string _caption = "") { Notify(null, _msg, _caption, 48); }

		public static void ShowError(string _msg, string _caption = "") { Notify(null, _msg, _caption, 16); }
		public static void ShowError(DependencyObject _owner, string _msg, string _caption) { Notify(_owner, _msg, _caption, 16); }

		/// <param name="_isDefaultYes">false: [아니오]가 기본 버튼</param>
		/// <param name="useWarning">true: 경고 아이콘</param>
		public static MessageBoxResult ShowYesNo(string _msg, string _caption = "", bool _isDefaultYes = true, bool useWarning = false)
		{
			return Ask(null, _msg, _caption, MessageBoxButton.YesNo, _isDefaultYes ? MessageBoxResult.Yes : MessageBoxResult.No, useWarning ? MessageBoxImage.Warning : MessageBoxImage.Question);
		}

		public static MessageBoxResult ShowYesNo(DependencyObject _owner, string _msg, string _caption = "", bool _isDefaultYes = true)
		{
			return Ask(_owner, _msg, _caption, MessageBoxButton.YesNo, _isDefaultYes ? MessageBoxResult.Yes : MessageBoxResult.No);
		}

		/// <param name="_defaultButton">기본 버튼: 1 예, 2 아니오, 3 취소</param>
		public static MessageBoxResult ShowYesNoCancel(string _msg, string _caption = "", int _defaultButton = 1)
		{
			MessageBoxResult def = _defaultButton == 2 ? MessageBoxResult.No : _defaultButton == 3 ? MessageBoxResult.Cancel : MessageBoxResult.Yes;
			return Ask(null, _msg, _caption, MessageBoxButton.YesNoCancel, def);
		}

		static string Caption(string _caption)
		{
			return string.IsNullOrEmpty(_caption) ? ApplicationDetails.ProductName : _caption;
		}

		static MessageBoxResult Ask(DependencyObject _owner, string _msg, string _caption, MessageBoxButton _buttons, MessageBoxResult _default, MessageBoxImage _icon = MessageBoxImage.Question)
		{
			Window owner = _owner == null ? null : Window.GetWindow(_owner);
			return owner != null
				? MessageBox.Show(owner, _msg, Caption(_caption), _buttons, _icon, _default)
				: MessageBox.Show(_msg, Caption(_caption), _buttons, _icon, _default);
		}

		/// <param name="_icon">MessageBoxImage as a number (0 none, 16 error, 48 exclamation, 64 information)</param>
		static void Notify(object _owner, string _msg, string _caption, int _icon)
		{
			try
			{
				NotifyBox(_owner, _msg, Caption(_caption), _icon);
			}
			catch (Exception ex) when (ex is FileNotFoundException || ex is TypeLoadException)
			{
				// No WPF here (PresentationFramework missing): the message goes to stderr.
				Console.Error.WriteLine("[{0}] {1}", Caption(_caption), _msg);
			}
		}

		static void NotifyBox(object _owner, string _msg, string _caption, int _icon)
		{
			Window owner = _owner is DependencyObject ? Window.GetWindow((DependencyObject)_owner) : null;
			if (owner != null)
				MessageBox.Show(owner, _msg, _caption, MessageBoxButton.OK, (MessageBoxImage)_icon);
			else
				MessageBox.Show(_msg, _caption, MessageBoxButton.OK, (MessageBoxImage)_icon);
		}
	}
}

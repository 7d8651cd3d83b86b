/*
 * Asks the user first when _isAsk is set, then shows the update window for the named setup as a
 * modal dialog and returns true only if that dialog ends with a true result.
 */
using MjLib;
using MjWpfForms;
using System.Windows;

namespace J3Main.Modules {
	class AppUpdate {
		public bool ShowUpdateWindow(Window _owner, bool _isAsk, bool autoStart = false) {
			if (_isAsk && MsgBox.ShowYesNo(Properties.Resources.Str06303, Properties.Resources.Str03614, true) == MessageBoxResult.No) {
				return false;
			}
			
            var wnd = new MjWpfForms.VersionUpdateWindow("MJmanagement3CS_setup", autoStart);

			if (_owner != null)
				wnd.Owner = _owner;
			else
				wnd.WindowStartupLocation = WindowStartupLocation.CenterScreen;

			if (wnd.ShowDialog() != true)
				return false;

			return true;
		}
	}
}

/*
 * Shows two option checkboxes whose states are stored as text in GVar.ConfigDB, and writes them
 * back when the user saves. LoadSettings puts each loaded state into the checkbox Tag as a
 * baseline. IsChanged compares that baseline with the current state, so Save (the button or F2)
 * does nothing but show a notice until a box differs. A successful save sets DialogResult, which
 * closes the dialog and reports true to whoever opened it.
 */
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using MjLib;

using DataGrid = DevExpress.Xpf.Grid.GridControl;
using MjWpfForms;

namespace J3Main {
	/// <summary>
	/// BrinelixOrderOptionWindow.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class BrinelixOrderOptionWindow : Window {
		OptionWindowHelper m_helper;

		IConfigManager m_cfgForm;
		IConfigManager m_cfgGrid;
		bool			m_ChangeYn;

		public BrinelixOrderOptionWindow(IConfigManager _cfgForm) {

			InitializeComponent();
			m_helper = new OptionWindowHelper(_cfgForm);

			m_cfgForm = _cfgForm;
			// The grid config key is the form's ID plus "_Option", so a form ID of "X" reads
			// "X_Option".
			m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Option");

			m_ChangeYn = false;
		}

		#region - Form Events -

		private void Window_Loaded(object sender, RoutedEventArgs e) {
			// On false the window closes before InitControls runs, so the checkbox Tags are never
			// filled.
			if (GMod.WindowLoadedCommon(this, m_cfgForm) == false) { this.Close(); return; }

			InitControls();
		}

		private void Window_Closing(object sender, CancelEventArgs e) {
			GMod.WindowClosingCommon(this, m_cfgForm);
		}

		private void Window_PreviewKeyDown(object sender, KeyEventArgs e) {
			// Only plain F2 counts; Ctrl+F2 or Shift+F2 fall through. Marking it handled stops the
			// key from reaching the focused control.
			if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None) {
				Modules.ControlsUtil.PerformClick(btnSave); e.Handled = true; return;
			}
		}

		private void btnSave_Click(object sender, RoutedEventArgs e) {
			// With nothing changed the dialog stays open and nothing is written.
			if (IsChanged() != true) { MsgBox.ShowInformation(Properties.Resources.Str00813); return; }
			if (SaveSettings() != true) { return; }
			FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, Owner);
			this.DialogResult = true;
		}

		#endregion

		#region - Init Controls -

		private bool InitControls() {
			this.Cursor = Cursors.Wait;

			LoadSettings();

			this.Cursor = Cursors.Arrow;
			return true;
		}

		#endregion

		#region - Functions -

		private void LoadSettings() {

			// The stored text is compared with "False", and a missing key defaults to "False"; any
			// other text, "True" included, checks the box. Tag keeps the loaded state as
			// IsChanged's baseline.
			if (GVar.ConfigDB.GetValue("chkBrinelixCustAuto", false.ToString()) == false.ToString()) {
				this.chkBrinelixCustAuto.IsChecked = false;
				this.chkBrinelixCustAuto.Tag = false;
			} else {
				this.chkBrinelixCustAuto.IsChecked = true;
				this.chkBrinelixCustAuto.Tag = true;
			}

			if (GVar.ConfigDB.GetValue("chkBrinelixProdAuto", false.ToString()) == false.ToString()) {
				this.chkBrinelixProdAuto.IsChecked = false;
				this.chkBrinelixProdAuto.Tag = false;
			} else {
				this.chkBrinelixProdAuto.IsChecked = true;
				this.chkBrinelixProdAuto.Tag = true;
			}
		}
		private bool IsChanged() {

			// The cast needs the bool that LoadSettings placed in Tag. A null IsChecked never
			// equals it, so it counts as a change.
			if ((bool)this.chkBrinelixCustAuto.Tag != this.chkBrinelixCustAuto.IsChecked) return true;
			if ((bool)this.chkBrinelixProdAuto.Tag != this.chkBrinelixProdAuto.IsChecked) return true;

			if (m_ChangeYn) return true;
			return false;
		}

		private bool IsValid() {
			return true;
		}

		private bool SaveSettings() {
			if (IsValid() != true) { return false; }

			// bool.ToString writes "True" or "False", the same text LoadSettings compares against
			// on the next load.
			GVar.ConfigDB.SetValue("chkBrinelixCustAuto", this.chkBrinelixCustAuto.IsChecked.ToString());
			GVar.ConfigDB.SetValue("chkBrinelixProdAuto", this.chkBrinelixProdAuto.IsChecked.ToString());

			return true;
		}
		#endregion
	}
}

/*
 * Lets the user pick invoice printers, margins and print options for several printer sets, which
 * are kept in application settings and GVar.ConfigDB. On load, InitControls fills the margin boxes
 * and calls SetPrint, which lists every installed printer in each set's combo box and selects the
 * saved printer or, the first time, the system default. Option panels appear only when their
 * add-on flags are on. Each combo's SelectionChanged handler saves a user's pick at once.
 * Last_Setting runs on close and writes every combo, margin and checkbox back.
 */
using System.Windows;
using System.Windows.Controls;

namespace J3Main {
	/// <summary>
	/// TotalInvoiceOutputOptionWindow.xaml 상호 작용 논리
	/// </summary>
	public partial class TotalInvoiceOutputOptionWindow : Window {
		OptionWindowHelper m_helper;

		MjLib.IConfigManager m_cfgForm;

		// #842912
		public bool EnablePrintProdSetComponent { get; set; }

		public TotalInvoiceOutputOptionWindow(MjLib.IConfigManager _cfgForm) {
			InitializeComponent();
			m_helper = new OptionWindowHelper(_cfgForm);

			m_cfgForm = _cfgForm;
		}

		private void Window_Loaded(object sender, RoutedEventArgs e) {
			// When the common load check fails, the window closes before any control is filled.
			if (!GMod.WindowLoadedCommon(this, m_cfgForm)) {
				Close();
				return;
			}

			InitControls();
		}
		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
			// Runs on every close, however the window is closed, so whatever the controls show at
			// that moment is what gets stored.
			Last_Setting();
			GMod.WindowClosingCommon(this, m_cfgForm);
		}

		private bool InitControls() {
			// 송장인쇄
			txtUpMargin.Text = Properties.Settings.Default.Printer_Invoice_UpMargin;
			txtLeftMargin.Text = Properties.Settings.Default.Printer_Invoice_LeftMargin;

			txtUpMargin_Kdexp.Text = Properties.Settings.Default.Printer_Kdexp_UpMargin;
			txtLeftMargin_Kdexp.Text = Properties.Settings.Default.Printer_Kdexp_LeftMargin;

			txtUpMargin_Obrora.Text = Properties.Settings.Default.Printer_Obrora_UpMargin;
			txtLeftMargin_Obrora.Text = Properties.Settings.Default.Printer_Obrora_LeftMargin;

			txtUpMargin_Hanjin.Text = Properties.Settings.Default.Printer_Hanjin_UpMargin;
			txtLeftMargin_Hanjin.Text = Properties.Settings.Default.Printer_Hanjin_LeftMargin;

			txtUpMargin_Priority.Text = Properties.Settings.Default.Printer_Invoice_UpMargin_Priority;
			txtLeftMargin_Priority.Text = Properties.Settings.Default.Printer_Invoice_LeftMargin_Priority;

			// Selections made while the combos are filled raise SelectionChanged with no removed
			// items, so those handlers ignore them and nothing is saved during loading.
			SetPrint();

			m_helper.LoadSettingCheckBox(chkAutoPrint, "송장인쇄_송장출력시자동인쇄");

			txtUpMargin.Focus();

			// Items are added in a fixed order, so the stored int is the index into that list: 0,
			// 1 or 2. Each panel takes the window's own Visibility value.
			if (GVar.ConfigDB.AddonMarsaYn) {

				dpPageOrientation.Visibility = this.Visibility;
				cmbPageOrientation.Items.Add("기본값");
				cmbPageOrientation.Items.Add("가로");
				cmbPageOrientation.Items.Add("세로");
				cmbPageOrientation.SelectedIndex = Properties.Settings.Default.Printer_Invoice_PageOrientation;

				dpPageOrientation_Priority.Visibility = this.Visibility;
				cmbPageOrientation_Priority.Items.Add("기본값");
				cmbPageOrientation_Priority.Items.Add("가로");
				cmbPageOrientation_Priority.Items.Add("세로");
				cmbPageOrientation_Priority.SelectedIndex = Properties.Settings.Default.Printer_Invoice_PageOrientation_Priority;
			}

			// #842912 544: 세트상품 구성출력여부
			if (GVar.ConfigDB.AddonZalletra563Yn && EnablePrintProdSetComponent) { 
				dpPrintProdSetComponent.Visibility = Visibility.Visible;
				m_helper.LoadSettingCheckBox(chkPrintProdSetComponent, "송장인쇄_세트상품_구성품_출력");
			}

			// EX송장리스트
			if (GVar.ConfigDB.AddonMarsaYn) {
				dpPaginatorEx.Visibility = Visibility.Visible;
				m_helper.LoadSettingCheckBox(chkPaginatorEx, "송장인쇄_EX방식출력");
			}
			
			return true;
		}

		private void SetPrint() {
			SetPrint_Cj();
			SetPrint_Kdexp();
			SetPrint_Obrora();
			SetPrint_Cj_Priority();
			SetPrint_Hanjin();
		}

		private void SetPrint_Cj() {
			string defPrinter = string.Empty;

			// Each SetPrint_* method fills its own combo box with the full list of installed
			// printer names.
			foreach (string fPrint in System.Drawing.Printing.PrinterSettings.InstalledPrinters) {
				cmbPrint_Setting.Items.Add(fPrint);
			}

			// The default queue is read only when DrivePrintYn is true. Otherwise defPrinter stays
			// empty, matches no item, and the first-time selection leaves the combo empty.
			if (GMod.DrivePrintYn()) {
				System.Printing.LocalPrintServer printServer = new System.Printing.LocalPrintServer();
				defPrinter = printServer.DefaultPrintQueue?.FullName ?? string.Empty;
			}

			// An empty setting means no printer was ever saved. A saved name that is no longer
			// installed also matches no item, so the combo shows nothing selected.
			if (Properties.Settings.Default.Printer_Invoice == "") {
				cmbPrint_Setting.SelectedItem = defPrinter; // 최초
			} else {
				cmbPrint_Setting.SelectedItem = Properties.Settings.Default.Printer_Invoice;
			}
		}
		private void SetPrint_Kdexp() {
			string defPrinter = string.Empty;

			foreach (string fPrint in System.Drawing.Printing.PrinterSettings.InstalledPrinters) {
				cmbPrint_Kdexp_Setting.Items.Add(fPrint);
			}

			if (GMod.DrivePrintYn()) {
				System.Printing.LocalPrintServer printServer = new System.Printing.LocalPrintServer();
				defPrinter = printServer.DefaultPrintQueue?.FullName ?? string.Empty;
			}

			if (Properties.Settings.Default.Printer_Kdexp == "") {
				cmbPrint_Kdexp_Setting.SelectedItem = defPrinter; // 최초
			} else {
				cmbPrint_Kdexp_Setting.SelectedItem = Properties.Settings.Default.Printer_Kdexp;
			}
		}
		private void SetPrint_Obrora() {
			string defPrinter = string.Empty;
			
			foreach (string fPrint in System.Drawing.Printing.PrinterSettings.InstalledPrinters) {
				cmbPrint_Obrora_Setting.Items.Add(fPrint);
			}

			if (GMod.DrivePrintYn()) {
				System.Printing.LocalPrintServer printServer = new System.Printing.LocalPrintServer();
				defPrinter = printServer.DefaultPrintQueue?.FullName ?? string.Empty;
			}

			if (Properties.Settings.Default.Printer_Obrora == "") {
				cmbPrint_Obrora_Setting.SelectedItem = defPrinter; // 최초
			} else {
				cmbPrint_Obrora_Setting.SelectedItem = Properties.Settings.Default.Printer_Obrora;
			}

		}

		/// <summary>
		/// Unlike the other couriers, this tolerates a failing default queue by falling back to the
		/// first installed printer. A missing default gives an empty name, as in the others.
		/// </summary>
		private void SetPrint_Cj_Priority() {
			string defPrinter = string.Empty;

			foreach (string fPrint in System.Drawing.Printing.PrinterSettings.InstalledPrinters) {
				cmbPrint_Setting_Priority.Items.Add(fPrint);
			}

			if (GMod.DrivePrintYn()) {
				try {
					defPrinter = new System.Printing.LocalPrintServer().DefaultPrintQueue?.FullName ?? string.Empty;
				} catch (System.Printing.PrintQueueException) {
					// 프린터 목록이 존재하여야 발생가능한 오류
					// 프린터 목록 존재시 첫번째 프린터 자동 설정
					if (System.Drawing.Printing.PrinterSettings.InstalledPrinters.Count > 0) {
						defPrinter = System.Drawing.Printing.PrinterSettings.InstalledPrinters[0];
					}
				}
			}

			// IsNullOrEmpty treats a null setting like an empty one. For example, with two
			// printers installed and no default found, the first printer is selected. That
			// selection comes from nothing, so it is stored only when Last_Setting runs on close.
			if (string.IsNullOrEmpty(Properties.Settings.Default.Printer_Invoice_Priority)) {
				// 최초 설정
				if (string.IsNullOrEmpty(defPrinter)) {
					// 프린터 못찾을시 리스트 첫번째 프린터 설정
					if (cmbPrint_Setting_Priority.Items.Count > 0) {
						cmbPrint_Setting_Priority.SelectedIndex = 0;
					}
				} else {
					cmbPrint_Setting_Priority.SelectedItem = defPrinter;
				}

			} else {
				// 기설정값
				cmbPrint_Setting_Priority.SelectedItem = Properties.Settings.Default.Printer_Invoice_Priority;
			}
		}
		private void SetPrint_Hanjin() {
			string defPrinter = string.Empty;

			foreach (string fPrint in System.Drawing.Printing.PrinterSettings.InstalledPrinters) {
				cmbPrint_Hanjin_Setting.Items.Add(fPrint);
			}

			if (GMod.DrivePrintYn()) {
				System.Printing.LocalPrintServer printServer = new System.Printing.LocalPrintServer();
				defPrinter = printServer.DefaultPrintQueue?.FullName ?? string.Empty;
			}

			if (Properties.Settings.Default.Printer_Hanjin == "") {
				cmbPrint_Hanjin_Setting.SelectedItem = defPrinter; // 최초
			} else {
				cmbPrint_Hanjin_Setting.SelectedItem = Properties.Settings.Default.Printer_Hanjin;
			}
		}

		/// <summary>
		/// Each printer name is written only when its combo has a selection, so an empty combo
		/// keeps the earlier stored name. Margin text is written as typed. Every assignment is
		/// persisted by one of the Save calls, the last of which comes after the Obrora and Hanjin
		/// values are set.
		/// </summary>
		private void Last_Setting() {
			if (cmbPrint_Setting.SelectedItem != null) {
				Properties.Settings.Default.Printer_Invoice = cmbPrint_Setting.SelectedItem.ToString();
				Properties.Settings.Default.Save();
			}

			Properties.Settings.Default.Printer_Invoice_UpMargin = txtUpMargin.Text.ToString();
			Properties.Settings.Default.Printer_Invoice_LeftMargin = txtLeftMargin.Text.ToString();

			if (cmbPrint_Setting_Priority.SelectedItem != null) {
				Properties.Settings.Default.Printer_Invoice_Priority = cmbPrint_Setting_Priority.SelectedItem.ToString();
				Properties.Settings.Default.Save();
			}

			Properties.Settings.Default.Printer_Invoice_UpMargin_Priority = txtUpMargin_Priority.Text.ToString();
			Properties.Settings.Default.Printer_Invoice_LeftMargin_Priority = txtLeftMargin_Priority.Text.ToString();
			if (GVar.ConfigDB.AddonMarsaYn) {

				// -1 means nothing is selected; in that case the stored orientation index is kept.
				if (cmbPageOrientation.SelectedIndex != -1) {
					Properties.Settings.Default.Printer_Invoice_PageOrientation = cmbPageOrientation.SelectedIndex;
				}
			}

			if (cmbPrint_Kdexp_Setting.SelectedItem != null) {
				Properties.Settings.Default.Printer_Kdexp = cmbPrint_Kdexp_Setting.SelectedItem.ToString();
				Properties.Settings.Default.Save();
			}

			Properties.Settings.Default.Printer_Kdexp_UpMargin = txtUpMargin_Kdexp.Text.ToString();
			Properties.Settings.Default.Printer_Kdexp_LeftMargin = txtLeftMargin_Kdexp.Text.ToString();

			// This Save also persists the margin values assigned above without a Save of their
			// own.
			Properties.Settings.Default.Save();

			m_helper.SaveSettingCheckBox(chkAutoPrint, "송장인쇄_송장출력시자동인쇄");

			// #842912 544: 세트상품 구성출력여부
			if (GVar.ConfigDB.AddonZalletra563Yn && EnablePrintProdSetComponent) { 
				m_helper.SaveSettingCheckBox(chkPrintProdSetComponent, "송장인쇄_세트상품_구성품_출력");
			}

			// EX송장리스트
			if (GVar.ConfigDB.AddonMarsaYn) {
				m_helper.SaveSettingCheckBox(chkPaginatorEx, "송장인쇄_EX방식출력");
			}

			if (cmbPrint_Obrora_Setting.SelectedItem != null) {
				Properties.Settings.Default.Printer_Obrora = cmbPrint_Obrora_Setting.SelectedItem.ToString();
				Properties.Settings.Default.Save();
			}

			Properties.Settings.Default.Printer_Obrora_UpMargin = txtUpMargin_Obrora.Text.ToString();
			Properties.Settings.Default.Printer_Obrora_LeftMargin = txtLeftMargin_Obrora.Text.ToString();

			if (cmbPrint_Hanjin_Setting.SelectedItem != null) {
				Properties.Settings.Default.Printer_Hanjin = cmbPrint_Hanjin_Setting.SelectedItem.ToString();
				Properties.Settings.Default.Save();
			}

			Properties.Settings.Default.Printer_Hanjin_UpMargin = txtUpMargin_Hanjin.Text.ToString();
			Properties.Settings.Default.Printer_Hanjin_LeftMargin = txtLeftMargin_Hanjin.Text.ToString();

			Properties.Settings.Default.Save();

			m_helper.SaveSettingCheckBox(chkAutoPrint, "송장인쇄_송장출력시자동인쇄");
		}

		private void cmbPrint_Setting_SelectionChanged(object sender, SelectionChangedEventArgs e) {
			// Empty RemovedItems means the first selection, made by SetPrint or InitControls
			// during load. Only a switch away from an existing selection is written straight to
			// settings, without waiting for close. The other SelectionChanged handlers use the
			// same guard.
			if (e.RemovedItems.Count == 0) return;
			if (cmbPrint_Setting.SelectedItem != null) {
				Properties.Settings.Default.Printer_Invoice = cmbPrint_Setting.SelectedItem.ToString();
				Properties.Settings.Default.Save();
			}
		}
		private void cmbPrint_Kdexp_Setting_SelectionChanged(object sender, SelectionChangedEventArgs e) {
			if (e.RemovedItems.Count == 0) return;
			if (cmbPrint_Kdexp_Setting.SelectedItem != null) {
				Properties.Settings.Default.Printer_Kdexp = cmbPrint_Kdexp_Setting.SelectedItem.ToString();
				Properties.Settings.Default.Save();
			}
		}
		private void cmbPageOrientation_SelectionChanged(object sender, SelectionChangedEventArgs e) {
			if (e.RemovedItems.Count == 0) return;
			if (cmbPageOrientation.SelectedIndex != -1) {
				Properties.Settings.Default.Printer_Invoice_PageOrientation = cmbPageOrientation.SelectedIndex;
				Properties.Settings.Default.Save();
			}
		}
		private void cmbPrint_Obrora_Setting_SelectionChanged(object sender, SelectionChangedEventArgs e) {
			if (e.RemovedItems.Count == 0) return;
			if (cmbPrint_Obrora_Setting.SelectedItem != null) {
				Properties.Settings.Default.Printer_Obrora = cmbPrint_Obrora_Setting.SelectedItem.ToString();
				Properties.Settings.Default.Save();
			}
		}

		private void cmbPrint_Setting_Priority_SelectionChanged(object sender, SelectionChangedEventArgs e) {
			if (e.RemovedItems.Count == 0) return;
			if (cmbPrint_Setting_Priority.SelectedItem != null) {
				Properties.Settings.Default.Printer_Invoice_Priority = cmbPrint_Setting_Priority.SelectedItem.ToString();
				Properties.Settings.Default.Save();
			}
		}

		private void cmbPageOrientation_Priority_SelectionChanged(object sender, SelectionChangedEventArgs e) {
			if (e.RemovedItems.Count == 0) return;
			if (cmbPageOrientation_Priority.SelectedIndex != -1) {
				// For the priority set, this handler is where the orientation index is stored.
				Properties.Settings.Default.Printer_Invoice_PageOrientation_Priority = cmbPageOrientation_Priority.SelectedIndex;
				Properties.Settings.Default.Save();
			}
		}

		private void cmbPrint_Hanjin_Setting_SelectionChanged(object sender, SelectionChangedEventArgs e) {
			if (e.RemovedItems.Count == 0) return;
			if (cmbPrint_Hanjin_Setting.SelectedItem != null) {
				Properties.Settings.Default.Printer_Hanjin = cmbPrint_Hanjin_Setting.SelectedItem.ToString();
				Properties.Settings.Default.Save();
			}
		}
	}
}

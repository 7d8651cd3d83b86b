/*
 * Edits a notice of at most three lines, along with its color and font size, at one of two scopes.
 * Under the office scope, text and color go to the shared GVar.ConfigDB under keys suffixed with
 * the login user's office code, and only admins or office admins may edit them. Under the ID
 * scope, they go to this window's per-user config. Font size and the ask-when-printing flag are
 * always kept in the ReceiptOptionWindow config. Window_Loaded and rdoSet_Click load the chosen
 * scope, btnSave_Click writes it back after a yes/no confirmation, and cmbFontSize keeps the
 * chosen size as a string in its Tag.
 */
namespace J3Main
{
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;
	using MjLib;
	using DevExpress.Xpf.Core;
	using J3Main.DbObject;
	using J3Main.Modules;
	using System.Data;
	using System.Windows.Media;

	public partial class ReceiptNoticeWindow : Window
	{
		/// <summary>
		/// Shared with the receipt option settings; it holds the font sizes and the
		/// ask-when-printing flag that are read and written here.
		/// </summary>
		public IConfigManager cfgReceiptOptionWindow = GMod.GetUserConfig("ReceiptOptionWindow");

		/// <summary>
		/// Config for the window name passed to the constructor; it holds the scope choice and the
		/// ID-scope notice text and color.
		/// </summary>
		private IConfigManager m_cfgForm;

		public ReceiptNoticeWindow(string _windowName, string sTitle = "", bool _isPrintNotice = false)
		{
			this.InitializeComponent();
			m_cfgForm = GMod.GetUserConfig(_windowName);
			if (sTitle != string.Empty)
			{
				this.Title = sTitle;
			}

			// A print notice forces the ID scope and hides the office option. Raising Click with
			// its RoutedEvent set runs any Click handler on rdoIdSet, so the dialog loads as if
			// that option had been clicked.
			if (_isPrintNotice)
			{
				this.rdoIdSet.IsChecked = true;
				this.rdoOfficeSet.Visibility = Visibility.Hidden;
				this.rdoIdSet.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
			}
			else
			{
				this.rdoOfficeSet.Visibility = Visibility.Visible;
			}
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

			// The saved scope flag decides which source is loaded; bool.Parse accepts the
			// "True"/"False" text that ToString writes.
			rdoOfficeSet.IsChecked = bool.Parse(m_cfgForm.GetValue("알림판사업장별적용", false.ToString()));
			chkAskPrintNotice.IsChecked = bool.Parse(cfgReceiptOptionWindow.GetValue("알림판_출력시묻기", false.ToString()));

			if (rdoOfficeSet.IsChecked == true)
			{
				this.txtNotice.Text = GVar.ConfigDB.GetValue("알림판사업장별적용_" + GVar.LoginUser.OfficeCode, string.Empty, true);
				string sColor = GVar.ConfigDB.GetValue("알림판색상사업장별적용_" + GVar.LoginUser.OfficeCode, string.Empty, true);
				if (sColor != string.Empty)
				{
					// Colors are stored as one Int32 that BitConverter packs from the bytes A, R,
					// G, B in that order. On a little-endian machine, opaque black (255,0,0,0) is
					// stored as "255" and unpacks back to the same color here.
					byte[] bytes = BitConverter.GetBytes(System.Convert.ToInt32(sColor));
					Color mediaColor = new Color();
					mediaColor.A = bytes[0];
					mediaColor.R = bytes[1];
					mediaColor.G = bytes[2];
					mediaColor.B = bytes[3];
					this.pceColorNotice.Color = mediaColor;
				}
				else
				{
					this.pceColorNotice.Color = Colors.Black;
				}
				// Non-admins can see the office notice but cannot change its text or color, or
				// save it.
				if (GVar.Auth.IsAdminOrOfficeAdmin == false)
				{
					this.txtNotice.IsEnabled = false;
					this.pceColorNotice.IsEnabled = false;
					this.btnSave.IsEnabled = false;
				}
				// Only "11", "13" and "15" are recognized; any other stored value leaves the combo
				// box and its Tag as they were.
				string str = this.cfgReceiptOptionWindow.GetValue("알림판폰트크기사업장별적용_" + GVar.LoginUser.OfficeCode, "11");
				if (str != null)
				{
					switch (str)
					{
						case "11":
							this.cmbFontSize.SelectedIndex = 0;
							this.cmbFontSize.Tag = "11";
							break;
						case "13":
							this.cmbFontSize.SelectedIndex = 1;
							this.cmbFontSize.Tag = "13";
							break;
						case "15":
							this.cmbFontSize.SelectedIndex = 2;
							this.cmbFontSize.Tag = "15";
							break;
					}
				}
			}
			else
			{
				// ID scope: text and color come from this window's config, and font size comes
				// from the option config without an office suffix.
				this.txtNotice.Text = this.m_cfgForm.GetValue("알림판", string.Empty);
				string str2 = this.m_cfgForm.GetValue("알림판색상", "");
				if (str2 != string.Empty)
				{
					byte[] bytes = BitConverter.GetBytes(System.Convert.ToInt32(str2));
					Color mediaColor = new Color();
					mediaColor.A = bytes[0];
					mediaColor.R = bytes[1];
					mediaColor.G = bytes[2];
					mediaColor.B = bytes[3];
					this.pceColorNotice.Color = mediaColor;
				}
				else
				{
					this.pceColorNotice.Color = Colors.Black;
				}
				string str = this.cfgReceiptOptionWindow.GetValue("알림판폰트크기", "11");
				if (str != null)
				{
					switch (str)
					{
						case "11":
							this.cmbFontSize.SelectedIndex = 0;
							this.cmbFontSize.Tag = "11";
							break;
						case "13":
							this.cmbFontSize.SelectedIndex = 1;
							this.cmbFontSize.Tag = "13";
							break;
						case "15":
							this.cmbFontSize.SelectedIndex = 2;
							this.cmbFontSize.Tag = "15";
							break;
					}
				}
			}

			// When GVar.ConfigDB.AddonMarsaYn is set, the font-size panel is hidden, but the
			// current size is still written on save.
			if (GVar.ConfigDB.AddonMarsaYn)
			{
				this.dpFontSize.Visibility = Visibility.Collapsed;
			}

			this.txtNotice.Focus();
		}

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

		private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
			if (e.Key == System.Windows.Input.Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
			{
				this.btnSave.PerformClick();
				e.Handled = true;
			}
		}

		private void btnSave_Click(object sender, RoutedEventArgs e)
		{
			// Text of more than three lines is rejected with a message, and nothing is saved.
			if (this.txtNotice.LineCount > 3)
			{
				MessageBox.Show(Properties.Resources.Str05359);
				return;
			}

			// Packs the picked color into the same Int32 form that Window_Loaded reads, with A in
			// the first byte.
			string sColor = System.Convert.ToString(BitConverter.ToInt32(new byte[] { this.pceColorNotice.Color.A, this.pceColorNotice.Color.R, this.pceColorNotice.Color.G, this.pceColorNotice.Color.B }, 0));
			if (this.rdoOfficeSet.IsChecked == true)
			{
				// Answering No aborts without saving anything, including the ask-when-printing
				// flag.
				if (MsgBox.ShowYesNo(this, "현재 알림판 내용을 사업장별 공통 알림판에 저장하시겠습니까?", Properties.Resources.Str01055, false) == System.Windows.MessageBoxResult.No)
				{
					return;
				}
				// Trailing whitespace and newlines are trimmed, so blank trailing lines are not
				// stored.
				GVar.ConfigDB.SetValue("알림판사업장별적용_" + GVar.LoginUser.OfficeCode, this.txtNotice.Text.ToString().TrimEnd());
				GVar.ConfigDB.SetValue("알림판색상사업장별적용_" + GVar.LoginUser.OfficeCode, sColor);
				this.cfgReceiptOptionWindow.SetValue("알림판폰트크기사업장별적용_" + GVar.LoginUser.OfficeCode, this.cmbFontSize.Tag.ToString());
			}
			else
			{
				if (MsgBox.ShowYesNo(this, "현재 알림판 내용을 ID별 알림판에 저장하시겠습니까?", Properties.Resources.Str01055, false) == System.Windows.MessageBoxResult.No)
				{
					return;
				}
				this.m_cfgForm.SetValue("알림판", this.txtNotice.Text.ToString().TrimEnd());
				this.m_cfgForm.SetValue("알림판색상", sColor);
				this.cfgReceiptOptionWindow.SetValue("알림판폰트크기", this.cmbFontSize.Tag.ToString());
			}

			// The ask-when-printing flag is saved at either scope.
			this.cfgReceiptOptionWindow.SetValue("알림판_출력시묻기", this.chkAskPrintNotice.IsChecked.ToString());

			DialogResult = true;
		}

		private void rdoSet_Click(object sender, RoutedEventArgs e)
		{
			// Ignores Click args that have no routed event set; a Click raised in code with one,
			// as in the constructor, still gets through.
			if (e.RoutedEvent == null)
			{
				return;
			}

			// Controls are re-enabled first, so a non-admin who leaves the office scope can edit
			// the ID-scope notice again.
			this.txtNotice.IsEnabled = true;
			this.pceColorNotice.IsEnabled = true;
			this.btnSave.IsEnabled = true;

			// The scope choice is stored at once, even if the dialog is later closed without
			// saving.
			this.m_cfgForm.SetValue("알림판사업장별적용", this.rdoOfficeSet.IsChecked.ToString());

			if (this.rdoOfficeSet.IsChecked == true)
			{
				this.txtNotice.Text = GVar.ConfigDB.GetValue("알림판사업장별적용_" + GVar.LoginUser.OfficeCode, string.Empty, true);
				string sColor = GVar.ConfigDB.GetValue("알림판색상사업장별적용_" + GVar.LoginUser.OfficeCode, string.Empty, true);
				if (sColor != string.Empty)
				{
					byte[] bytes = BitConverter.GetBytes(System.Convert.ToInt32(sColor));
					Color mediaColor = new Color();
					mediaColor.A = bytes[0];
					mediaColor.R = bytes[1];
					mediaColor.G = bytes[2];
					mediaColor.B = bytes[3];
					this.pceColorNotice.Color = mediaColor;
				}
				else
				{
					this.pceColorNotice.Color = Colors.Black;
				}

				string str = this.cfgReceiptOptionWindow.GetValue("알림판폰트크기사업장별적용_" + GVar.LoginUser.OfficeCode.ToString(), "11");
				if (str != null)
				{
					switch (str)
					{
						case "11":
							this.cmbFontSize.SelectedIndex = 0;
							this.cmbFontSize.Tag = "11";
							break;
                        case "13":
							this.cmbFontSize.SelectedIndex = 1;
							this.cmbFontSize.Tag = "13";
							break;
                        case "15":
							this.cmbFontSize.SelectedIndex = 2;
							this.cmbFontSize.Tag = "15";
							break;
					}
				}
				// Non-admins get the office values read-only, font size included.
				if (GVar.Auth.IsAdminOrOfficeAdmin == false)
				{
					this.txtNotice.IsEnabled = false;
					this.pceColorNotice.IsEnabled = false;
					this.btnSave.IsEnabled = false;
					this.cmbFontSize.IsEnabled = false;
				}
			}
			else
			{
				this.txtNotice.Text = this.m_cfgForm.GetValue("알림판", string.Empty);
				string str2 = this.m_cfgForm.GetValue("알림판색상", "");
				if (str2 != string.Empty)
				{
					byte[] bytes = BitConverter.GetBytes(System.Convert.ToInt32(str2));
					Color mediaColor = new Color();
					mediaColor.A = bytes[0];
					mediaColor.R = bytes[1];
					mediaColor.G = bytes[2];
					mediaColor.B = bytes[3];
					this.pceColorNotice.Color = mediaColor;
				}
				else
				{
					this.pceColorNotice.Color = Colors.Black;
				}

                string str = this.cfgReceiptOptionWindow.GetValue("알림판폰트크기", "11");
                if (str != null)
                {
                    switch (str)
                    {
                        case "11":
                            this.cmbFontSize.SelectedIndex = 0;
                            this.cmbFontSize.Tag = "11";
                            break;
                        case "13":
                            this.cmbFontSize.SelectedIndex = 1;
                            this.cmbFontSize.Tag = "13";
                            break;
                        case "15":
                            this.cmbFontSize.SelectedIndex = 2;
                            this.cmbFontSize.Tag = "15";
                            break;
                    }
                }
			}
		}

		private void cmbFontSize_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// A change with no removed item, such as the first selection, is skipped; the loading
			// code sets the Tag itself in that case.
			if (e.RemovedItems.Count == 0)
			{
				return;
			}

			// Maps the index to the size string that btnSave_Click stores: index 1 gives "13", and
			// an unexpected index falls back to "11".
			switch (this.cmbFontSize.SelectedIndex)
			{
				case 0:
					this.cmbFontSize.Tag = "11";
					break;
				case 1:
					this.cmbFontSize.Tag = "13";
					break;
				case 2:
					this.cmbFontSize.Tag = "15";
					break;
				default:
					this.cmbFontSize.Tag = "11";
					break;
			}
		}
	}
}

// EmailControl: an e-mail address entry (id @ domain) of the save windows, whose code reads and sets
// address; written from its callers, its view is built here.
using System.Windows;
using System.Windows.Controls;

namespace J3Main.UserControls
{
	public class EmailControl : UserControl
	{
		private readonly TextBox txtId;
		private readonly TextBox txtDomain;

		public EmailControl()
		{
			DockPanel panel = new DockPanel();
			txtId = new TextBox { Width = 120, VerticalContentAlignment = VerticalAlignment.Center };
			TextBlock at = new TextBlock { Text = "@", Margin = new Thickness(2, 0, 2, 0), VerticalAlignment = VerticalAlignment.Center };
			txtDomain = new TextBox { VerticalContentAlignment = VerticalAlignment.Center };
			DockPanel.SetDock(txtId, Dock.Left);
			DockPanel.SetDock(at, Dock.Left);
			panel.Children.Add(txtId);
			panel.Children.Add(at);
			panel.Children.Add(txtDomain);
			Content = panel;
			Focusable = true;
			IsTabStop = false;
			GotFocus += (s, e) => { if (e.OriginalSource == this) txtId.Focus(); };
		}

		/// <summary>
		/// 전자우편 주소 (아이디가 비었으면 "")
		/// </summary>
		public string address
		{
			get
			{
				string id = txtId.Text.Trim();
				string domain = txtDomain.Text.Trim();
				return id == string.Empty ? string.Empty : (domain == string.Empty ? id : id + "@" + domain);
			}
			set
			{
				string text = value ?? string.Empty;
				int at = text.IndexOf('@');
				txtId.Text = at < 0 ? text : text.Substring(0, at);
				txtDomain.Text = at < 0 ? string.Empty : text.Substring(at + 1);
			}
		}
	}
}

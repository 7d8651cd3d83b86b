/*
 * Lets the user choose whether this installation is the main database host or a sub client that
 * reads the database from a network share, and stores that choice in the application settings. On
 * load, the saved share path and drive letter fill the text boxes. After rendering, the saved
 * server type selects a radio button, which enables or disables the detail group, and that group's
 * enabled state in turn sets its visibility. In sub mode the user picks a share folder, then maps
 * it to the first free drive letter from H upward by running net use. Saving checks both fields,
 * writes the settings and closes the window, while closing warns about unsaved changes.
 */
using MjLib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Interop;
using System.IO;
using System.Diagnostics;
using System.ComponentModel;
using System.Windows.Threading;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;


namespace J3Main
{
	/// <summary>
	/// ToolNtSetupWindow.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class ToolNtSetupWindow : Window
	{
		IConfigManager		m_cfgForm;

		/// <summary>
		/// Set by the caller before the window is shown; when true, no per-window config is loaded
		/// and m_cfgForm stays unset.
		/// </summary>
		public Boolean		noDBConnect;
		/// <summary>
		/// Set after a drive is mapped and cleared by DataSave; Window_Closing reads it to decide
		/// whether to ask before closing.
		/// </summary>
		Boolean				bChangeSetting	= false;

		public ToolNtSetupWindow()
		{
			InitializeComponent();
		}
		
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			if (!noDBConnect){
				// Loads this window's stored config under its type name, and the shared load
				// routine may reject the window, in which case it closes at once.
				m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
				if (!GMod.WindowLoadedCommon(this, m_cfgForm)){
					this.Close();
					return;
				}

				// The stored value defaults to "1" when missing, and it must parse as an integer
				// or the load throws.
				lab_ulimit.Content = int.Parse(GVar.ConfigDB.GetValue("ulimit", "1"));
			}
			else{
				lab_ulimit.Content = 1;
			}

			txtPath.Text		= J3Main.Properties.Settings.Default.DB_NetworkPath;
			txtDrivePath.Text	= J3Main.Properties.Settings.Default.DB_NetworkDrive;
		}

		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// A prompt appears either after a drive was mapped but not saved, or when the typed
			// path differs from the saved one; answering No cancels the close.
			if (bChangeSetting || J3Main.Properties.Settings.Default.DB_NetworkPath != txtPath.Text)
			{
				var result = MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE , Properties.Resources.Str04011);
				if (result == MessageBoxResult.No)
				{
					e.Cancel = true;
					return;
				}
			}

			if (!noDBConnect){
				GMod.WindowClosingCommon(this, m_cfgForm);
			}
		}

		private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
		}

		private void Window_ContentRendered(object sender, EventArgs e)
		{
			// A saved type of 0 means main host, and the detail group is disabled because a host
			// needs no share settings; any other value means sub client.
			if (J3Main.Properties.Settings.Default.DB_NetworkSvType == 0)
			{
				radCSType_Main.IsChecked = true;
				grp_Detail.IsEnabled = false;
			}
			else
			{
				radCSType_Sub.IsChecked = true;
				grp_Detail.IsEnabled = true;
			}
		}

		private void radCSType_Main_Click(object sender, RoutedEventArgs e)
		{
			SetDetailView();
		}

		private void radCSType_Sub_Click(object sender, RoutedEventArgs e)
		{
			SetDetailView();
		}

		private void chkAdven_Click(object sender, RoutedEventArgs e)
		{
			m_cfgForm.SetValue("chkAdven", chkAdven.IsChecked.ToString());

			if(chkAdven.IsChecked == true){
				grp_Detail.Visibility = Visibility.Visible;
			}else{
				grp_Detail.Visibility = Visibility.Hidden;
			}
		}

		private void chkAutoFindSvr_Click(object sender, RoutedEventArgs e)
		{
			if (chkAutoFindSvr.IsChecked == true)
			{
				txtPath.Text	= "";
			}
		}

		private void btnPath_Click(object sender, RoutedEventArgs e)
		{
			string dSelectedPath = string.Empty;
			try
			{
				System.Windows.Forms.FolderBrowserDialog dlg = new System.Windows.Forms.FolderBrowserDialog();
				dlg.Description = string.Format(Properties.Resources.Str04797, Properties.Resources.Str04798);
				dlg.ShowNewFolderButton = false;
				dlg.ShowDialog();

				// Picking a new folder clears the old drive letter and re-enables mapping, so the
				// new share must be mapped again before saving.
				if (dlg.SelectedPath != string.Empty)
				{
					dSelectedPath = dlg.SelectedPath;
					txtPath.Text = dSelectedPath;
					txtDrivePath.Text = "";

					btnAutoNTDrv.IsEnabled = true;
				}
            }
            catch (Exception ex)
			{
				MsgBox.ShowInformation(ex.Message, "");
            }
		}

		private void btnAutoNTDrv_Click(object sender, RoutedEventArgs e)
		{
			string	drv				= string.Empty;

			if (txtPath.Text == "")
			{
				MsgBox.ShowInformation(this, Properties.Resources.Str04803, GMod.GetApplicationProductName());
				txtPath.Focus();
				return;
			}

			// The path must exist as a directory before net use is run against it.
			if (Directory.Exists(txtPath.Text) == false)
			{
				MsgBox.ShowInformation(this, Properties.Resources.Str04804, GMod.GetApplicationProductName());
				txtPath.Focus();
				return;

			}

			drv = FreeDrive(txtPath.Text, string.Empty);

			if (drv != "")
			{
				MsgBox.ShowInformation(this, string.Format(Properties.Resources.Str04809, drv), GMod.GetApplicationProductName());

				txtDrivePath.Text = drv;
				// Disabled after a successful mapping, so the same share is not mapped to a second
				// letter.
				btnAutoNTDrv.IsEnabled = false;

				bChangeSetting = true;
			}
			else
			{
				MsgBox.ShowInformation(this, Properties.Resources.Str04801, GMod.GetApplicationProductName());
			}
		}

		private void btnSave_Click(object sender, RoutedEventArgs e)
		{
			DataSave();
		}

		#region My User Functions
		/// <summary>
		/// Finds a free drive letter and maps the share to it with net use, returning the letter
		/// with a colon, or an empty string when net use printed nothing.
		/// </summary>
		private string FreeDrive(string myshareName, string myPwd, string drv = "", bool bRemove = false)
		{
			int i = 0;
			string dChr = string.Empty;

			var mDrv = DriveInfo.GetDrives();

			if (drv == string.Empty)
			{
				// 사용하지 않는 드라이브를 가져온다.
				i = 6;
				// The first pass gives i = 7 and 7 + 97 = 104, which is 'h', so the search starts
				// at H and moves up until a letter has no root directory, meaning it is unused.
				do
				{
					i = i + 1;
					dChr = Convert.ToChar(i + 97).ToString().ToUpper();

				} while (new DriveInfo(dChr).DriveType != DriveType.NoRootDirectory);

				string myArg = "use " + dChr + ": \"" + myshareName + "\"";
				Process myP = new Process();
				var prc = new ProcessStartInfo();

				prc.WindowStyle = ProcessWindowStyle.Hidden;
				prc.RedirectStandardOutput = true;
				prc.RedirectStandardInput = true;
				prc.UseShellExecute = false;
				prc.FileName = "net.exe";
				prc.Arguments = myArg;
				myP.StartInfo = prc;

				var process = Process.Start(prc);
				// Standard input is closed so net use cannot wait for a prompted answer.
				process.StandardInput.Close();
				string dCMDStr = string.Empty;

				// 연결 되었는지 확인 한다.
				string readline;
				// Reads output until end of stream and keeps only the last non-empty line, which
				// holds the final status message.
				do
				{
					readline = process.StandardOutput.ReadLine();
					if (readline != null && readline != string.Empty)
					{
						dCMDStr = readline;
					}
				} while (readline != null);

				if (dCMDStr != null)
				{
					switch (dCMDStr)
					{
						// On the fixed success text it falls through to return the letter; any
						// other text is shown to the user, but the letter is still returned.
						case "명령을 잘 실행했습니다.":
							break;
						case "":
							return string.Empty;
						default:
							MessageBox.Show(dCMDStr);
							break;
					}
				}
			}			
			return dChr + ":";
		}

		private void SetDetailView()
		{
			if (radCSType_Main.IsChecked == true)
			{
				grp_Detail.IsEnabled = false;
			}

			if (radCSType_Sub.IsChecked == true)
			{
				grp_Detail.IsEnabled = true;
			}
		}

		private void DataSave()
		{
			string savePath		= AppDomain.CurrentDomain.BaseDirectory;
						
			// In sub mode both the share path and the drive letter must be filled; CheckEmpty
			// shows its message and stops the save on the first empty one.
			if (radCSType_Sub.IsChecked == true)
			{
				//저장 체크
				if (CheckEmpty(txtPath.Text, Properties.Resources.Str04806) == true) 
				{
					return;
				};

				if (CheckEmpty(txtDrivePath.Text, Properties.Resources.Str04799) == true)
				{
					return;
				};
			}

			if (radCSType_Sub.IsChecked == true)
			{
				J3Main.Properties.Settings.Default.DB_NetworkPath = txtPath.Text;
				J3Main.Properties.Settings.Default.DB_NetworkDrive = txtDrivePath.Text;
				J3Main.Properties.Settings.Default.Save();
			}
			else
			{
				// In main mode the path is fixed to the DBS folder under the application
				// directory, and the typed path is ignored.
				J3Main.Properties.Settings.Default.DB_NetworkPath = AppDomain.CurrentDomain.BaseDirectory + @"DBS";
				J3Main.Properties.Settings.Default.Save();
			}
			
			if (radCSType_Main.IsChecked == true)
			{
				GVar.NetworkSvType = 0; 
			}
			else
			{
				GVar.NetworkSvType = 1;
			}

			// The chosen type is stored both in the global GVar.NetworkSvType and in the settings,
			// so the next load of this window selects the same radio button.
			J3Main.Properties.Settings.Default.DB_NetworkSvType = GVar.NetworkSvType;
			J3Main.Properties.Settings.Default.Save();
			bChangeSetting = false;

			MsgBox.ShowInformation(Properties.Resources.Str04805
		        + "\n" +
					Properties.Resources.Str04800
		        + "\n" +
					Properties.Resources.Str04802, ""
	        );
			this.Close();
		}

		/// <summary>
		/// Returns true and shows a message when the text is empty; with an empty msg a generic
		/// message is shown, otherwise msg is placed into the format string.
		/// </summary>
		private bool CheckEmpty(string txt, string msg)
		{
			if (txt == "")
			{
				if (msg == "")
				{
					MsgBox.ShowInformation(Properties.Resources.Str04807, Properties.Resources.Str04808);
				}
				else
				{
					MsgBox.ShowInformation(string.Format(Properties.Resources.Str04815, msg), Properties.Resources.Str04808);
                }
				return true;
			}

			return false;
		}

		private string AutoFindSvrPath(string sName)
		{
			try
			{
				string sVal = string.Empty;
				int iLoopCnt = 0;

				if (iLoopCnt == 0)
				{
					MsgBox.ShowInformation(Properties.Resources.Str04817 + "\n"
				        + Properties.Resources.Str04818 + "\n\n"
				        + Properties.Resources.Str04819 + sName
					, "");
				}
				else if (iLoopCnt > 1)
				{
					MsgBox.ShowInformation(Properties.Resources.Str04821 + "\n"
				        + Properties.Resources.Str04822 + "\n\n"
				        + Properties.Resources.Str04820 + "\n=====================================\n" + sVal
		        		, "");
				}
				else
				{
					return sVal;
				}
				return string.Empty;
			}
			catch (Exception e)
			{
				MessageBox.Show(e.Message);
			}
			return string.Empty;
		}

		/// <summary>
		/// For a rooted path, returns it only if the directory exists. Otherwise a name such as
		/// srv\share\ is trimmed to srv\share, cut at the first backslash to srv, and returned as
		/// \\srv if DNS resolves it. A SocketException from the lookup leaves the result empty.
		/// </summary>
		public static string GetNetworkPathFromServerName(string serverName)
		{
			string szUNCRoot = string.Empty;

			if (System.IO.Path.IsPathRooted(serverName) == true)
			{
				// we have a path, which is all we need

				if (Directory.Exists(serverName) == true)
				{
					szUNCRoot = serverName;
				}
			}
			else
			{
				// we have a server name, we need to see if it exists

				// Try removing the share path (if any)
				serverName = serverName.Trim("\\".ToCharArray());
				if (serverName.Contains(@"\") == true)
				{
					serverName = serverName.Remove(serverName.IndexOf(@"\", StringComparison.Ordinal));
				}

				// See that we have a valid host name

				try
				{
					if (Dns.GetHostEntry(serverName) != null)
					{
						// we have the host name
						szUNCRoot = string.Format(@"\\{0}", serverName);
					}
				}
				catch (SocketException)
				{
				}
			}

			return szUNCRoot;
		}

		/// <summary>
		/// The group's visibility follows its enabled state, so switching to main mode hides the
		/// detail fields as well as disabling them.
		/// </summary>
		private void grp_Detail_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if (grp_Detail.IsEnabled == true)
			{
				grp_Detail.Visibility = Visibility.Visible;
			}
			else
			{
				grp_Detail.Visibility = Visibility.Hidden;
			}
		}
		#endregion

	}
}

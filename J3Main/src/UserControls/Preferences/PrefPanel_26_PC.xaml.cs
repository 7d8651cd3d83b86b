/*
 * Per-PC preference panel for the online order alert: an on/off box and an interval in minutes,
 * kept in the application's Settings rather than the shared Options store. LoadSettings fills both
 * controls and copies their values into Tag. Save writes the values back and persists Settings
 * only when IsChanged finds a difference. Minutes outside 1 to 60 are reset to 1, both while
 * typing and in IsValid.
 */
using J3Main.BaseClasses;
using MjLib;
using System;
using System.Windows;
using System.Windows.Controls;

namespace J3Main.UserControls.Preferences
{
	/// <summary>
	/// Interaction logic for PrefPanel_26_PC.xaml </summary>
	[System.ComponentModel.DesignTimeVisible (false)]
	public partial class PrefPanel_26_PC : UserControl, IPreferences
    {
		IConfigManager m_configFile;

		public PrefPanel_26_PC(IConfigManager _configFile)
        {
            InitializeComponent();

			m_configFile = _configFile;
		}

		public bool IsValid()
        {
            int currentOrderAlertMinutesValue = GMod.ConvertToInt(txtOrderAlertMinutes.Text);
			// Out-of-range values are corrected in place rather than rejected, so this always
			// reports valid; 0 or 75, for example, become "1".
			if(currentOrderAlertMinutesValue < 1 || currentOrderAlertMinutesValue > 60)
            {
				txtOrderAlertMinutes.Text = "1";
            }

			return true;
		}

		public bool IsChanged()
        {
			if(txtOrderAlertMinutes.ToString() != txtOrderAlertMinutes.Text)
            {
				return true;
			}

			// Convert.ToBoolean treats a null Tag as false.
			var prevOnlineOrderAlarmVal = System.Convert.ToBoolean(chkUseOrderAlert.Tag);

			if (prevOnlineOrderAlarmVal != this.chkUseOrderAlert.IsChecked)
			{
				return true;
			}

			return false;
		}

		public void Save()
		{
			if(IsChanged())
            {
				J3Main.Properties.Settings.Default.Order_Alert_Minutes = GMod.ConvertToInt(txtOrderAlertMinutes.Text);
				J3Main.Properties.Settings.Default.Order_Alert = chkUseOrderAlert.IsChecked == true;
				// Settings.Default.Save persists the values so they are read back by the next
				// LoadSettings, including after a restart.
				J3Main.Properties.Settings.Default.Save();
            }
			
		}

		public void LoadSettings()
        {
			txtOrderAlertMinutes.Text = J3Main.Properties.Settings.Default.Order_Alert_Minutes.ToString();
			txtOrderAlertMinutes.Tag = J3Main.Properties.Settings.Default.Order_Alert_Minutes.ToString();

			chkUseOrderAlert.IsChecked = J3Main.Properties.Settings.Default.Order_Alert;
			chkUseOrderAlert.Tag = J3Main.Properties.Settings.Default.Order_Alert;
		}

        private void txtOrderAlertMinutes_TextChanged(object sender, TextChangedEventArgs e)
        {
            int currentOrderAlertMinutesValue = GMod.ConvertToInt(txtOrderAlertMinutes.Text);
            // Setting Text here raises TextChanged again, but "1" is in range, so it stops there;
            // the value LoadSettings puts in the box also passes through this check.
            if (currentOrderAlertMinutesValue < 1 || currentOrderAlertMinutesValue > 60)
            {
				MessageBox.Show("시간은 최대 60분까지 설정할 수 있습니다.");
                txtOrderAlertMinutes.Text = "1";
            }
        }
    }
}

/*
 * Preference panel with no stored settings of its own: LoadSettings and Save do nothing, IsChanged
 * always reports false and IsValid always reports true. Its only action is a button that opens the
 * payment method window as a modal dialog. The constructor disables that button for users who are
 * not administrators.
 */
using System.Windows;
using System.Windows.Controls;
using System.Net.Mail;
using System.ComponentModel;

using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.UserControls.Preferences;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using db = MjLib.DB;
using System.Data.SqlTypes;
using System.Collections.Concurrent;
using DevExpress.Xpf.Printing;
using System.Diagnostics.Eventing.Reader;
using System.Dynamic;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Net.Http;
using System.Runtime.Remoting.Messaging;
using MjWpfForms.ZipCode;
using MjLib.DB;
using System.IO.Ports;

namespace J3Main.UserControls.Preferences
{
    /// <summary>
    /// Interaction logic for PrefPanel_25_DB.xaml </summary>
	[System.ComponentModel.DesignTimeVisible (false)]
	public partial class PrefPanel_25_DB : UserControl, IPreferences
    {
		CallaVel.DbObject.Options m_configDB;

		public static PrefPanel_25_DB OptionControl;
		private MjLib.IConfigManager m_cfgGrid;
		private MjLib.IConfigManager m_cfgForm;

		public PrefPanel_25_DB(CallaVel.DbObject.Options _configDB)
        {
            InitializeComponent();
			m_configDB = _configDB;
			OptionControl = this;
			m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
			m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

			if(!GVar.LoginUser.IsAdmin)
            {
				this.btnMethodSetting.IsEnabled = false;
            }
		}

		public void LoadSettings()
        {

        }


		public void Save()
		{

		}


		public bool IsValid() { return true; }

		public bool IsChanged()
		{
			return false;
		}

        private void btnMethodSetting_Click(object sender, RoutedEventArgs e)
        {
			// Returns without opening the window when the event args carry no routed event.
			if (e.RoutedEvent == null) return;

			PaymentMethodSaveWindow w = new PaymentMethodSaveWindow();
			// ShowDialog blocks until the window closes, and its result is not used.
			w.ShowDialog();
        }
    }
}

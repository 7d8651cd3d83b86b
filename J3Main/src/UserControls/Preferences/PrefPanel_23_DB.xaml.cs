/*
 * Preference panel with four checkboxes: stock sync toggles for three marketplaces, and a flag
 * that lets one product match several. LoadSettings reads each value from the global config store
 * and copies it into the box's Tag as the loaded snapshot. IsChanged compares each box against
 * that snapshot, and Save writes the current states through the Options object passed to the
 * constructor. LoadSettings therefore has to run before IsChanged.
 */
using System;
using System.Data;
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
    /// Interaction logic for PrefPanel_23_DB.xaml </summary>
	[System.ComponentModel.DesignTimeVisible (false)]
	public partial class PrefPanel_23_DB : UserControl, IPreferences
    {
		/// <summary>
		/// Options store that Save writes to, supplied by whoever creates the panel.
		/// </summary>
		CallaVel.DbObject.Options m_configDB;

		/// <summary>
		/// Static handle to the most recently built panel, reassigned on every constructor call.
		/// </summary>
		public static PrefPanel_23_DB OptionControl;
		private MjLib.IConfigManager m_cfgGrid;
		private MjLib.IConfigManager m_cfgForm;

		public PrefPanel_23_DB(CallaVel.DbObject.Options _configDB)
        {
            InitializeComponent();
			m_configDB = _configDB;
			OptionControl = this;
			m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
			// The grid config is looked up by the form config's ID, so the form config must be
			// fetched first.
			m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
		}

		public void LoadSettings()
		{
			// Boolean.Parse accepts only "True" or "False" text (any casing, surrounding
			// whitespace trimmed), so any other stored value throws here; the three sync options
			// default to on when no value is stored.
			chkNaverStockSyncYn.IsChecked = Boolean.Parse(GVar.ConfigDB.GetValue("스마트스토어상품재고연동", "True"));
			chkNaverStockSyncYn.Tag = chkNaverStockSyncYn.IsChecked;

			chk11stStockSyncYn.IsChecked = Boolean.Parse(GVar.ConfigDB.GetValue("11번가상품재고연동", "True"));
			chk11stStockSyncYn.Tag = chk11stStockSyncYn.IsChecked;

			chkCoupangStockSyncYn.IsChecked = Boolean.Parse(GVar.ConfigDB.GetValue("쿠팡상품재고연동", "True"));
			chkCoupangStockSyncYn.Tag = chkCoupangStockSyncYn.IsChecked;

			// 상품 다중매칭 허용
			chkMultiYn.IsChecked = Boolean.Parse(GVar.ConfigDB.GetValue("상품다중매핑허용", "False"));
			chkMultiYn.Tag = chkMultiYn.IsChecked;
		}


		public void Save()
		{
			// A nullable bool's ToString gives "True" or "False", the same text LoadSettings
			// parses back.
			m_configDB.SetValue("스마트스토어상품재고연동", chkNaverStockSyncYn.IsChecked.ToString());
			m_configDB.SetValue("11번가상품재고연동", chk11stStockSyncYn.IsChecked.ToString());
			m_configDB.SetValue("쿠팡상품재고연동", chkCoupangStockSyncYn.IsChecked.ToString());

			m_configDB.SetValue("상품다중매핑허용", chkMultiYn.IsChecked.ToString());

		}


		public bool IsValid() { return true; }

		public bool IsChanged()
		{
			// Tag holds a boxed bool from LoadSettings, and unboxing a null Tag throws, so this
			// needs LoadSettings to have run.
			if ((bool)chkNaverStockSyncYn.Tag != chkNaverStockSyncYn.IsChecked)
			{
				return true;
			}
			if ((bool)chk11stStockSyncYn.Tag != chk11stStockSyncYn.IsChecked)
			{
				return true;
			}
			if ((bool)chkCoupangStockSyncYn.Tag != chkCoupangStockSyncYn.IsChecked)
			{
				return true;
			}
			if ((bool)chkMultiYn.Tag != chkMultiYn.IsChecked)
			{
				return true;
			}
			return false;
		}
	}
}

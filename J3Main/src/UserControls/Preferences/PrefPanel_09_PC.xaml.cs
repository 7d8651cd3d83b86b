/*
 * Shows and saves the product-search preference options through the config manager passed to the
 * constructor. LoadSettings reads each key into a checkbox or combo box and copies the loaded
 * value into that control's Tag. IsChanged and Save then compare each control's current state
 * against its Tag, so LoadSettings must run before either; a null Tag would make the bool unboxing
 * throw. Click handlers keep dependent controls enabled or visible, and CheckProductStatus locks
 * two search-window options while the Dalvazo option is on.
 */
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using MjLib;
using MjWpfForms;
using MjWpfControls;
using DevExpress.Data;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Printing;
using DevExpress.XtraPrinting;
using J3Main.BaseClasses;
using DevExpress.XtraReports;
using DevExpress.XtraReports.UI;
using MjWpfForms.ZipCode;

namespace J3Main.UserControls.Preferences
{
	[DesignTimeVisible(false)]
	public partial class PrefPanel_09_PC : UserControl, IPreferences
	{
		/// <summary>
		/// Config store supplied by the host; every GetValue and SetValue in this panel goes
		/// through it.
		/// </summary>
		private IConfigManager m_configFile;

		public PrefPanel_09_PC(IConfigManager _configFile)
		{
			this.InitializeComponent();

			m_configFile = _configFile;

			// Only hides the checkbox: LoadSettings still reads it and Save still writes it.
			if (GVar.Auth.IsVisibleCustBuyInfo == false)
			{
				this.chkFilterProd.Visibility = Visibility.Collapsed;
			}
		}

		/// <summary>
		/// Every control here is a checkbox or an index selection, so there is no input to reject.
		/// </summary>
		public bool IsValid()
		{
			return true;
		}
		public bool IsChanged()
		{
			// Tag holds the boxed value captured by LoadSettings, so a checkbox counts as changed
			// only when its state differs from what was loaded.
			if ((bool)this.chkPreProduct.Tag != this.chkPreProduct.IsChecked) { return true; }
			if ((bool)this.chkAgoProduct.Tag != this.chkAgoProduct.IsChecked) { return true; }
			if ((bool)this.chkInFormalProduct.Tag != this.chkInFormalProduct.IsChecked) { return true; }
			if ((bool)this.chkProdQuick.Tag != this.chkProdQuick.IsChecked) { return true; }
			// Combo Tags are boxed ints, so they are compared through ToString and int.Parse
			// rather than a direct cast.
			if (int.Parse(this.cmbMakerOrderby.Tag.ToString()) != this.cmbMakerOrderby.SelectedIndex) { return true; }
			if ((bool)this.chkProductFindUse.Tag != this.chkProductFindUse.IsChecked) { return true; }
			if ((bool)this.chkFilterProd.Tag != this.chkFilterProd.IsChecked) { return true; }
			if (int.Parse(this.cmbSearchDateLimit.Tag.ToString()) != this.cmbSearchDateLimit.SelectedIndex) { return true; }
			if ((bool)this.chkHouseStock.Tag != this.chkHouseStock.IsChecked) { return true; }
			if ((bool)this.chkMutilPrice.Tag != this.chkMutilPrice.IsChecked) { return true; }
			if ((bool)this.chkCustPrice.Tag != this.chkCustPrice.IsChecked) { return true; }

			// The Dalvazo checkbox's Tag is set only when the addon flag is on, so it is compared
			// only under that same flag.
			if (GVar.ConfigDB.AddonDalvazo68)
			{
				if ((bool)this.chkDalvazoProduct.Tag != this.chkDalvazoProduct.IsChecked) { return true; }
			}
			return false;
		}
		public void Save()
		{
			// Checkbox options are written only when they differ from their Tag, and are stored as
			// the bool text "True" or "False", the form LoadSettings compares against.
			if ((bool)this.chkPreProduct.Tag != this.chkPreProduct.IsChecked) { m_configFile.SetValue("거래처직전거래상품", this.chkPreProduct.IsChecked.ToString()); }
			if ((bool)this.chkAgoProduct.Tag != this.chkAgoProduct.IsChecked) { m_configFile.SetValue("거래처예전거래상품", this.chkAgoProduct.IsChecked.ToString()); }
			if ((bool)this.chkInFormalProduct.Tag != this.chkInFormalProduct.IsChecked) { m_configFile.SetValue("상품검색창약식호출", this.chkInFormalProduct.IsChecked.ToString()); }
			if ((bool)this.chkProdQuick.Tag != this.chkProdQuick.IsChecked) { m_configFile.SetValue("(구)상품검색창사용", this.chkProdQuick.IsChecked.ToString()); }
			// These four keys are written on every Save, whether or not the control changed.
			m_configFile.SetValue("상품메이커정렬", this.cmbMakerOrderby.SelectedIndex.ToString());
			m_configFile.SetValue("상품검색시1건활성화", this.chkProductFindUse.IsChecked.ToString());
			m_configFile.SetValue("주매입처상품만검색", this.chkFilterProd.IsChecked.ToString());
			m_configFile.SetValue("거래처직전거래상품조회기간2", this.cmbSearchDateLimit.SelectedIndex.ToString());

			// Resetting the old key to -1 makes the next LoadSettings take its else branch and
			// read the index straight from the newer key.
			m_configFile.SetValue("거래처직전거래상품조회기간", "-1");

			if ((bool)this.chkHouseStock.Tag != this.chkHouseStock.IsChecked) { m_configFile.SetValue("상품검색시창고별재고", this.chkHouseStock.IsChecked.ToString()); }
			if ((bool)this.chkMutilPrice.Tag != this.chkMutilPrice.IsChecked) { m_configFile.SetValue("상품검색시다중단가검색", this.chkMutilPrice.IsChecked.ToString()); }
			if ((bool)this.chkCustPrice.Tag != this.chkCustPrice.IsChecked) { m_configFile.SetValue("상품검색시거래처별단가검색", this.chkCustPrice.IsChecked.ToString()); }


			if (GVar.ConfigDB.AddonDalvazo68)
			{
				if ((bool)this.chkDalvazoProduct.Tag != this.chkDalvazoProduct.IsChecked) { m_configFile.SetValue("코파스상품검색창호출", this.chkDalvazoProduct.IsChecked.ToString()); }
			}
		}

		public void LoadSettings()
		{
			if (GVar.ConfigDB.AddonDalvazo68)
			{
				this.dck_DalvazoP.Visibility = Visibility.Visible;
			}


			this.chkPreProduct.IsChecked = m_configFile.GetValue("거래처직전거래상품", "False") == "True";
			this.chkPreProduct.Tag = this.chkPreProduct.IsChecked;
			PrefPanelHelper.DisplayDefaultIndicator(this.chkPreProduct, false);

			this.chkAgoProduct.IsChecked = m_configFile.GetValue("거래처예전거래상품", "False") == "True";
			this.chkAgoProduct.Tag = this.chkAgoProduct.IsChecked;
			PrefPanelHelper.DisplayDefaultIndicator(this.chkAgoProduct, false);


			// Maps the old period key onto a combo index. For example, a stored 3 selects index 5,
			// a stored 0 or a missing key selects index 0, and -1 (set by any Save) reads the
			// newer key instead. Old values above zero therefore never select index 1 or 2.
			if (int.Parse(m_configFile.GetValue("거래처직전거래상품조회기간", "0").ToString()) > -1)
			{
				if (int.Parse(m_configFile.GetValue("거래처직전거래상품조회기간", "0").ToString()) > 0)
				{
					this.cmbSearchDateLimit.Tag = int.Parse(m_configFile.GetValue("거래처직전거래상품조회기간", "0").ToString()) + 2;
					this.cmbSearchDateLimit.SelectedIndex = int.Parse(m_configFile.GetValue("거래처직전거래상품조회기간", "0").ToString()) + 2;
				}
				else
				{
					this.cmbSearchDateLimit.Tag = int.Parse(m_configFile.GetValue("거래처직전거래상품조회기간", "0").ToString());
					this.cmbSearchDateLimit.SelectedIndex = int.Parse(m_configFile.GetValue("거래처직전거래상품조회기간", "0").ToString());
				}
			}
			else
			{
				this.cmbSearchDateLimit.Tag = int.Parse(m_configFile.GetValue("거래처직전거래상품조회기간2", "0").ToString());
				this.cmbSearchDateLimit.SelectedIndex = int.Parse(m_configFile.GetValue("거래처직전거래상품조회기간2", "0").ToString());
			}
			// Combo defaults are compared against index 0, checkbox defaults against false.
			PrefPanelHelper.DisplayDefaultIndicator(this.cmbSearchDateLimit, 0);

			// Applies the same dependency as chkPreProduct_Click, so the loaded state matches what
			// a click would produce.
			this.chkAgoProduct.IsEnabled = this.chkPreProduct.IsChecked.Value;

			if (this.chkPreProduct.IsChecked.Value == false)
			{
				this.cmbSearchDateLimit.Visibility = Visibility.Collapsed;
			}
			else
			{
				this.cmbSearchDateLimit.Visibility = Visibility.Visible;
			}


			this.chkInFormalProduct.IsChecked = m_configFile.GetValue("상품검색창약식호출", "False") == "True";
			this.chkInFormalProduct.Tag = this.chkInFormalProduct.IsChecked;
			PrefPanelHelper.DisplayDefaultIndicator(this.chkInFormalProduct, false);

			this.chkProdQuick.IsChecked = m_configFile.GetValue("(구)상품검색창사용", "False") == "True";
			this.chkProdQuick.Tag = this.chkProdQuick.IsChecked;
			PrefPanelHelper.DisplayDefaultIndicator(this.chkProdQuick, false);

			this.cmbMakerOrderby.Tag = int.Parse(m_configFile.GetValue("상품메이커정렬", "0").ToString());
			this.cmbMakerOrderby.SelectedIndex = int.Parse(m_configFile.GetValue("상품메이커정렬", "0").ToString());
			PrefPanelHelper.DisplayDefaultIndicator(this.cmbMakerOrderby, 0);

			this.chkProductFindUse.IsChecked = m_configFile.GetValue("상품검색시1건활성화", "False") == "True";
			this.chkProductFindUse.Tag = this.chkProductFindUse.IsChecked;
			PrefPanelHelper.DisplayDefaultIndicator(this.chkProductFindUse, false);

			this.chkFilterProd.IsChecked = m_configFile.GetValue("주매입처상품만검색", "False") == "True";
			this.chkFilterProd.Tag = this.chkFilterProd.IsChecked;
			PrefPanelHelper.DisplayDefaultIndicator(this.chkFilterProd, false);

			this.chkHouseStock.IsChecked = m_configFile.GetValue("상품검색시창고별재고", "False") == "True";
			this.chkHouseStock.Tag = this.chkHouseStock.IsChecked;
			PrefPanelHelper.DisplayDefaultIndicator(this.chkHouseStock, false);

			this.chkMutilPrice.IsChecked = m_configFile.GetValue("상품검색시다중단가검색", "False") == "True";
			this.chkMutilPrice.Tag = this.chkMutilPrice.IsChecked;
			PrefPanelHelper.DisplayDefaultIndicator(this.chkMutilPrice, false);

			this.chkCustPrice.IsChecked = m_configFile.GetValue("상품검색시거래처별단가검색", "False") == "True";
			this.chkCustPrice.Tag = this.chkCustPrice.IsChecked;
			PrefPanelHelper.DisplayDefaultIndicator(this.chkCustPrice, false);


			// Runs after all the other checkboxes are loaded, so CheckProductStatus can override
			// their loaded values. If that forces a value that differs from its Tag, IsChanged
			// reports a change before the user does anything.
			if (GVar.ConfigDB.AddonDalvazo68)
			{
				this.chkDalvazoProduct.IsChecked = m_configFile.GetValue("코파스상품검색창호출", "False") == "True";
				this.chkDalvazoProduct.Tag = this.chkDalvazoProduct.IsChecked;
				PrefPanelHelper.DisplayDefaultIndicator(this.chkDalvazoProduct, false);

				this.CheckProductStatus();
			}
		}

		/// <summary>
		/// Help page address opened by btnInFormalProduct_Click.
		/// </summary>
		private string m_helpAddr = "http://vendor.example/manage/guide_view.php?code=68";

		/// <summary>
		/// chkAgoProduct is usable, and the period combo visible, only while chkPreProduct is
		/// checked.
		/// </summary>
		private void chkPreProduct_Click(object sender, RoutedEventArgs e)
		{
			this.chkAgoProduct.IsEnabled = this.chkPreProduct.IsChecked.Value;

			if (this.chkPreProduct.IsChecked.Value == true)
			{
				this.cmbSearchDateLimit.Visibility = Visibility.Visible;
			}
			else
			{
				this.cmbSearchDateLimit.Visibility = Visibility.Collapsed;
			}
		}

		private void btnInFormalProduct_Click(object sender, RoutedEventArgs e)
		{
			// Passes the address to Process.Start to open the help page.
			System.Diagnostics.Process.Start(m_helpAddr);
		}

		private void chkDalvazoProduct_Click(object sender, RoutedEventArgs e)
		{
			this.CheckProductStatus();
		}

		/// <summary>
		/// While the Dalvazo option is checked, chkInFormalProduct is forced off and chkProdQuick
		/// forced on, and both are disabled. Unchecking it re-enables them but leaves the forced
		/// values in place. The addon guard lets this be called from the click handler without a
		/// separate check there.
		/// </summary>
		private void CheckProductStatus()
		{
			if (GVar.ConfigDB.AddonDalvazo68 == false) { return; }

			if (this.chkDalvazoProduct.IsChecked.Value == true)
			{
				this.chkInFormalProduct.IsEnabled = false;
				this.chkProdQuick.IsEnabled = false;
				this.chkInFormalProduct.IsChecked = false;
				this.chkProdQuick.IsChecked = true;
			}
			else
			{
				this.chkInFormalProduct.IsEnabled = true;
				this.chkProdQuick.IsEnabled = true;
			}
		}
	}
}

/*
 * Connects one preferences panel to a shared Options object, loading option values into check
 * boxes, a radio pair and a storehouse combo box, and writing changed values back. LoadSettings
 * must run first: it builds the radio array and stores each control's starting value in its Tag,
 * and IsChanged and Save both read those. IsChanged compares the current control states with the
 * Options properties or the stored Tags. Save writes each changed value through SetValue and, for
 * most options, updates the cached Options property only when that write succeeds. Click handlers
 * enable or disable dependent boxes, and SetFixUserStoreEnabled looks up a check box elsewhere in
 * the window to decide whether the fixed-user-store box can be used.
 */
using J3Main.BaseClasses;
using J3Main.DbObject;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;
using System.ComponentModel;
using Options = CallaVel.DbObject.Options;

namespace J3Main.UserControls.Preferences
{
	/// <summary>
	/// Interaction logic for PrefPanel_11_DB.xaml
	/// </summary>
    [DesignTimeVisible(false)]
    public partial class PrefPanel_11_DB : UserControl, IPreferences
	{
        /// <summary>
        /// Shared options object given to the constructor. Save writes through it in two ways:
        /// SetValue for the stored value, and the typed Opt* properties for the in-memory copy.
        /// </summary>
        Options m_configDB;
        /// <summary>
        /// Stays null until LoadSettings fills it. Index 0 is radioButton21 and index 1 is
        /// radioButton22, and that index is the number stored for the price input type.
        /// </summary>
        RadioButton[] m_radioButtons2 = null;

		/// <summary>
		/// The panel is built here, but its controls stay unfilled until LoadSettings runs.
		/// </summary>
		public PrefPanel_11_DB( Options _configDB )
		{
			this.InitializeComponent();
			m_configDB = _configDB;
            // Under this license flag, seven base-unit check boxes are only collapsed.
            // LoadSettings, IsChanged and Save still read and write them.
            if (GVar.License.bWelrarioAgencyYn)
            {
                chkCngBasicUnit_Buy.Visibility = System.Windows.Visibility.Collapsed;
                chkCngBasicUnit_BuyOrd.Visibility = System.Windows.Visibility.Collapsed;
                chkCngBasicUnit_Sale.Visibility = System.Windows.Visibility.Collapsed;
                chkCngBasicUnit_SaleOrd.Visibility = System.Windows.Visibility.Collapsed;
                chkCngBasicUnit_Estimate_Ext.Visibility = System.Windows.Visibility.Collapsed;
                chkCngBasicUnit_Special_SaleExt.Visibility = System.Windows.Visibility.Collapsed;
                chkCngBasicUnit_Special_BuyExt.Visibility = System.Windows.Visibility.Collapsed;
            }
            // This box is made visible only under this addon flag. LoadSettings, IsChanged and
            // Save test the same flag, so its Tag is set and read only when the box can be seen.
            if (GVar.ConfigDB.AddonBoxManage2 == true)
            {
                this.chkBoxProdShowChildjQty.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// There is no validation for this panel, so it always returns true.
        /// </summary>
        public bool IsValid()
        {
            return true;
        }

        /// <summary>
        /// Returns true at the first control that differs from its loaded state, checking in the
        /// order listed. Every unboxing of Tag as bool assumes LoadSettings has already set that
        /// Tag.
        /// </summary>
        public bool IsChanged()
        {
            // The helper reads the checked index from the radio array, so this needs LoadSettings
            // to have built the array.
            if (J3Main.Modules.ControlsUtil.GetRadioButtonCheckedIndex(m_radioButtons2) != m_configDB.OptPriceInputType) return true;
            // A disabled percent-alert box never counts as a change. This matches Save, which
            // stores false whenever the box is disabled.
            if (chkPercentMessage.IsChecked != m_configDB.OptPricePercentAlert && chkPercentMessage.IsEnabled == true) return true;
            if ((bool)chkFixUserStore.Tag != chkFixUserStore.IsChecked) return true;
            if ((bool)chkLowPriceAlarm.Tag != chkLowPriceAlarm.IsChecked) return true;
            if ((bool)chkLowPriceAlarmBuy.Tag != chkLowPriceAlarmBuy.IsChecked) return true;
            if ((bool)chkLowPriceAlarmBase.Tag != chkLowPriceAlarmBase.IsChecked) return true;
            if ((bool)chkCngBasicUnit_Buy.Tag != chkCngBasicUnit_Buy.IsChecked) return true;
            if ((bool)chkCngBasicUnit_BuyOrd.Tag != chkCngBasicUnit_BuyOrd.IsChecked) return true;
            if ((bool)chkCngBasicUnit_Sale.Tag != chkCngBasicUnit_Sale.IsChecked) return true;
            if ((bool)chkCngBasicUnit_SaleOrd.Tag != chkCngBasicUnit_SaleOrd.IsChecked) return true;
            if ((bool)chkRealBalanceYn.Tag != chkRealBalanceYn.IsChecked) return true;
            if ((bool)chkLockTaxedSale.Tag != chkLockTaxedSale.IsChecked) return true;
            if ((bool)chkLockAmount.Tag != chkLockAmount.IsChecked) return true;
            if ((bool)chkEtaxOnly.Tag != chkEtaxOnly.IsChecked) return true;
            if ((bool)chkMinusStorehouse.Tag != chkMinusStorehouse.IsChecked) return true;
            if (this.cmbStoreHouses.Tag != this.cmbStoreHouses.SelectedValue) return true;
            if ((bool)chkSaleOfficeCopy.Tag != chkSaleOfficeCopy.IsChecked) return true;
            if ((bool)chkSaleCngUnPub.Tag != chkSaleCngUnPub.IsChecked) return true;
            if ((bool)chkSaleTrunc.Tag != chkSaleTrunc.IsChecked) return true;
            if ((bool)chkBuyTrunc.Tag != chkBuyTrunc.IsChecked) return true;
            if ((bool)chkPriceFluctuation.Tag != chkPriceFluctuation.IsChecked) return true;
            if ((bool)chkPnameBold.Tag != chkPnameBold.IsChecked) return true;
            if ((bool)chkMinusStorehouseNoMsg.Tag != chkMinusStorehouseNoMsg.IsChecked) return true;
            if ((bool)chkTaxProdName.Tag != chkTaxProdName.IsChecked) return true;
            if ((bool)chkCngBasicUnit_Estimate_Ext.Tag != chkCngBasicUnit_Estimate_Ext.IsChecked) return true;
            if ((bool)chkCngBasicUnit_Special_SaleExt.Tag != chkCngBasicUnit_Special_SaleExt.IsChecked) return true;
            if ((bool)chkCngBasicUnit_Special_BuyExt.Tag != chkCngBasicUnit_Special_BuyExt.IsChecked) return true;

            if (GVar.ConfigDB.AddonBoxManage2 == true)
            {
                // 박스상품재고_구성품재고_표시
                if ((bool)chkBoxProdShowChildjQty.Tag != chkBoxProdShowChildjQty.IsChecked) return true;
            }

            if ((bool)chkCustLock_Buy.Tag != chkCustLock_Buy.IsChecked) return true;
            if ((bool)chkCustLock_BuyOrd.Tag != chkCustLock_BuyOrd.IsChecked) return true;
            if ((bool)chkCustLock_Sale.Tag != chkCustLock_Sale.IsChecked) return true;
            if ((bool)chkCustLock_SaleOrd.Tag != chkCustLock_SaleOrd.IsChecked) return true;
            // No control differs from the state it had after loading.
            return false;
        }

        /// <summary>
        /// Every option follows the same pattern: read the control, compare it with the cached
        /// value, write it through SetValue, and copy it into the cached Opt* property only if
        /// SetValue returns true. A failed write leaves the old cached value in place. Keys outside
        /// that pattern are noted where they occur.
        /// </summary>
        public void Save()
        {
            bool val;

            // The same index that IsChanged compares, for example 1 when radioButton22 is checked.
            int opPriceType = J3Main.Modules.ControlsUtil.GetRadioButtonCheckedIndex(m_radioButtons2);
            if (opPriceType != m_configDB.OptPriceInputType)
            {
                // The index is stored as its decimal text, for example "1".
                if (m_configDB.SetValue("전표단가입력방식", opPriceType.ToString() ) == true)
                {
                    m_configDB.OptPriceInputType = opPriceType;
                }
            }
            // When the first radio is selected the alert box is disabled, so false is stored no
            // matter what the box shows.
            val = this.chkPercentMessage.IsEnabled == true ? this.chkPercentMessage.IsChecked.Value : false;
            if (val != m_configDB.OptPricePercentAlert)
            {
                if (m_configDB.SetValue("전표단가입력방식알림", val ? "1" : "0") == true)
                {
                    m_configDB.OptPricePercentAlert = val;
                }
            }

            // From here, Value assumes each check box is two-state; a null IsChecked would throw
            // here.
            val = this.chkFixUserStore.IsChecked.Value;
            if (val != m_configDB.OptFixUserStore)
            {
                if (m_configDB.SetValue("사용자기본창고고정", val ? "1" : "0") == true)
                {
                    m_configDB.OptFixUserStore = val;
                }
            }

            val = this.chkLowPriceAlarm.IsChecked.Value;
            if (val != m_configDB.OptLowPriceAlarm)
            {
                if (m_configDB.SetValue("매출가낮을경우알림", val ? "1" : "0") == true)
                {
                    m_configDB.OptLowPriceAlarm = val;
                }
            }

            val = this.chkLowPriceAlarmBuy.IsChecked.Value;
            if (val != m_configDB.OptLowPriceAlarmBuy)
            {
                if (m_configDB.SetValue("매입가낮을경우알림", val ? "1" : "0") == true)
                {
                    m_configDB.OptLowPriceAlarmBuy = val;
                }
            }

            val = this.chkLowPriceAlarmBase.IsChecked.Value;
            if (val != m_configDB.OptLowPriceAlarmBase)
            {
                if (m_configDB.SetValue("기준가낮을경우알림", val ? "1" : "0") == true)
                {
                    m_configDB.OptLowPriceAlarmBase = val;
                }
            }

            val = this.chkCngBasicUnit_Buy.IsChecked.Value;
            if (val != m_configDB.OptCngBasicUnit_Buy)
            {
                if (m_configDB.SetValue("기초단가변경Buy", val ? "1" : "0") == true)
                {
                    m_configDB.OptCngBasicUnit_Buy = val;
                }
            }

            val = this.chkCngBasicUnit_BuyOrd.IsChecked.Value;
            if (val != m_configDB.OptCngBasicUnit_BuyOrd)
            {
                if (m_configDB.SetValue("기초단가변경BuyOrd", val ? "1" : "0") == true)
                {
                    m_configDB.OptCngBasicUnit_BuyOrd = val;
                }
            }

            val = this.chkCngBasicUnit_Sale.IsChecked.Value;
            if (val != m_configDB.OptCngBasicUnit_Sale)
            {
                if (m_configDB.SetValue("기초단가변경Sale", val ? "1" : "0") == true)
                {
                    m_configDB.OptCngBasicUnit_Sale = val;
                }
            }

            val = this.chkCngBasicUnit_SaleOrd.IsChecked.Value;
            if (val != m_configDB.OptCngBasicUnit_SaleOrd)
            {
                if (m_configDB.SetValue("기초단가변경SaleOrd", val ? "1" : "0") == true)
                {
                    m_configDB.OptCngBasicUnit_SaleOrd = val;
                }
            }

            // 기초단가변경(기타) > 기초단가변경(매출)
            if (this.chkCngBasicUnit_Sale.IsChecked.Value == true)
            {
                val = this.chkCngBasicUnit_Estimate_Ext.IsChecked.Value;
                if (val != m_configDB.OptCngBasicUnit_Estimate_Ext)
                {
                    if (m_configDB.SetValue("기초단가변경Estimate제외", val ? "1" : "0") == true)
                    {
                        m_configDB.OptCngBasicUnit_Estimate_Ext = val;
                    }
                }
                // 기초단가변경(특별단가제외) > 기초단가변경(매출)
                val = this.chkCngBasicUnit_Special_SaleExt.IsChecked.Value;
                if (val != m_configDB.OptCngBasicUnit_Special_SaleExt)
                {
                    if (m_configDB.SetValue("기초단가변경특별단가제외Sale", val ? "1" : "0") == true)
                    {
                        m_configDB.OptCngBasicUnit_Special_SaleExt = val;
                    }
                }
            }
            // 기초단가변경(특별단가제외) > 기초단가변경(매입)
            if (this.chkCngBasicUnit_Buy.IsChecked.Value == true)
            {
                val = this.chkCngBasicUnit_Special_BuyExt.IsChecked.Value;
                if (val != m_configDB.OptCngBasicUnit_Special_BuyExt)
                {
                    if (m_configDB.SetValue("기초단가변경특별단가제외Buy", val ? "1" : "0") == true)
                    {
                        m_configDB.OptCngBasicUnit_Special_BuyExt = val;
                    }
                }
            }

            val = this.chkRealBalanceYn.IsChecked.Value;
            if( val != m_configDB.OptRealBalanceYn )
            {
                if (m_configDB.SetValue("실시간잔액여부", val ? "1" : "0") == true)
                {
                    m_configDB.OptRealBalanceYn = val;
                }
            }

            val = this.chkLockTaxedSale.IsChecked.Value;
            if (val != m_configDB.OptLockTaxedSale)
            {
                if (m_configDB.SetValue("계산서발행매출잠금", val ? "1" : "0") == true)
                {
                    m_configDB.OptLockTaxedSale = val;
                }
            }

            val = this.chkLockAmount.IsChecked.Value;
            if (val != m_configDB.OptLockAmount)
            {
                if (m_configDB.SetValue("공급가입력잠금", val ? "1" : "0") == true)
                {
                    m_configDB.OptLockAmount = val;
                }
            }

            val = this.chkEtaxOnly.IsChecked.Value;
            if (val != m_configDB.OptEtaxOnlyYn)
            {
                if (m_configDB.SetValue("전자발행만가능", val ? "1" : "0") == true)
                {
                    m_configDB.OptEtaxOnlyYn = val;
                }
            }

            val = this.chkMinusStorehouse.IsChecked.Value;
            if (val != m_configDB.OptReturnStoreHouseUse)
            {
                if (m_configDB.SetValue("반품창고자동등록", val ? "1" : "0") == true)
                {
                    m_configDB.OptReturnStoreHouseUse = val;
                }
            }
            // The opPriceType variable is reused here for the storehouse code. The cast needs the
            // combo box to hold an int selection.
            opPriceType = (int)this.cmbStoreHouses.SelectedValue;
            if (opPriceType != m_configDB.OptReturnStoreHouseCode)
            {
                if (m_configDB.SetValue("반품창고코드", opPriceType.ToString()) == true)
                {
                    m_configDB.OptReturnStoreHouseCode = opPriceType;
                    // Counts the office_x_storehouse rows for the chosen code and compares that
                    // with the total number of offices. For example, 2 rows against 3 offices is
                    // lower, so the information message is shown. This runs only after the new
                    // code has been stored.
                    if (GVar.Db.GetRowCount("office_x_storehouse", "scode = " + opPriceType.ToString()) < OfficesTable.GetCountAll(GVar.Db))
                    {
                        MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str06782);
                    }
                }
            }

            val = chkSaleOfficeCopy.IsChecked.Value;
            if (val != m_configDB.OptSaleOfficeBigoYn)
            {
                if (m_configDB.SetValue("사업장입출고비고남기기", val ? "1" : "0") == true)
                {
                    m_configDB.OptSaleOfficeBigoYn = val;
                }
            }

            // This key is written on every Save, whether or not the box changed, and the SetValue
            // result is ignored. It is stored as "True" or "False", which is the format bool.Parse
            // expects when it is loaded.
            m_configDB.SetValue("발행건수정시미발행", this.chkSaleCngUnPub.IsChecked.ToString() );

            // These four keys are written only when the box differs from its loaded Tag. They are
            // stored as "True" or "False" text with no cached property, and the SetValue result is
            // ignored.
            if ((bool)this.chkSaleTrunc.Tag != this.chkSaleTrunc.IsChecked) m_configDB.SetValue("매출1원절사", this.chkSaleTrunc.IsChecked.ToString() );
            if ((bool)this.chkBuyTrunc.Tag != this.chkBuyTrunc.IsChecked) m_configDB.SetValue("매입1원절사", this.chkBuyTrunc.IsChecked.ToString() );
            if ((bool)this.chkPriceFluctuation.Tag != this.chkPriceFluctuation.IsChecked) m_configDB.SetValue("단가변동표무조건띄움", this.chkPriceFluctuation.IsChecked.ToString());
            if ((bool)this.chkPnameBold.Tag != this.chkPnameBold.IsChecked) m_configDB.SetValue("비고입력시상품명굵게표시", this.chkPnameBold.IsChecked.ToString());

            val = chkMinusStorehouseNoMsg.IsChecked.Value;
            if (val != m_configDB.OptReturnStoreHouseUseNoMsg)
            {
                if (m_configDB.SetValue("반품창고자동등록메시지생략", val ? "1" : "0") == true)
                {
                    m_configDB.OptReturnStoreHouseUseNoMsg = val;
                }
            }

            // Same pattern as the four keys above, stored as "True" or "False" and read back by
            // comparing with "True".
            if ((bool)chkTaxProdName.Tag != chkTaxProdName.IsChecked) m_configDB.SetValue("국세청신고될대체상품명사용", chkTaxProdName.IsChecked.ToString());

            // Checks the same addon flag the constructor uses, because the box's Tag is set only
            // under that flag.
            if (GVar.ConfigDB.AddonBoxManage2 == true)
            {
                if ((bool)chkBoxProdShowChildjQty.Tag != chkBoxProdShowChildjQty.IsChecked)
                {
                    // 박스상품재고_구성품재고_표시
                    m_configDB.SetValue("박스상품재고_구성품재고_표시", chkBoxProdShowChildjQty.IsChecked.ToString());
                }
            }

            // The four customer-lock options go back to the "1"/"0" pattern with cached
            // properties.
            val = chkCustLock_Buy.IsChecked.Value;
            if (val != m_configDB.OptCustLock_Buy)
            {
                if (m_configDB.SetValue("전표동시등록차단Buy", val ? "1" : "0") == true)
                {
                    m_configDB.OptCustLock_Buy = val;
                }
            }

            val = chkCustLock_BuyOrd.IsChecked.Value;
            if (val != m_configDB.OptCustLock_BuyOrd)
            {
                if (m_configDB.SetValue("전표동시등록차단BuyOrd", val ? "1" : "0") == true)
                {
                    m_configDB.OptCustLock_BuyOrd = val;
                }
            }

            val = chkCustLock_Sale.IsChecked.Value;
            if (val != m_configDB.OptCustLock_Sale)
            {
                if (m_configDB.SetValue("전표동시등록차단Sale", val ? "1" : "0") == true)
                {
                    m_configDB.OptCustLock_Sale = val;
                }
            }

            val = chkCustLock_SaleOrd.IsChecked.Value;
            if (val != m_configDB.OptCustLock_SaleOrd)
            {
                if (m_configDB.SetValue("전표동시등록차단SaleOrd", val ? "1" : "0") == true)
                {
                    m_configDB.OptCustLock_SaleOrd = val;
                }
            }
        }

        /// <summary>
        /// Fills every control from the options and copies each starting state into Tag, which
        /// IsChanged and Save later compare against. The Tag for each box is taken after IsChecked
        /// is set, so it holds the loaded value.
        /// </summary>
        public void LoadSettings()
        {
            // Creates the radio array here, not in the constructor. IsChanged, Save and
            // radioButton_Click all depend on it.
            this.m_radioButtons2 = new System.Windows.Controls.RadioButton[2] { radioButton21, radioButton22 };

            J3Main.Modules.ControlsUtil.SetRadioButtonCheckedIndex(m_radioButtons2, this.m_configDB.OptPriceInputType );

            PrefPanelHelper.DisplayDefaultIndicator(radioButton21, true);
            this.chkPercentMessage.IsChecked = m_configDB.OptPricePercentAlert;
            // Only enables the box, never disables it. The radio click handler switches it after
            // that.
            if (this.m_radioButtons2[1].IsChecked == true) this.chkPercentMessage.IsEnabled = true;
            PrefPanelHelper.DisplayDefaultIndicator(chkPercentMessage, false);

            this.chkFixUserStore.IsChecked = m_configDB.OptFixUserStore;
            chkFixUserStore.Tag = this.chkFixUserStore.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(chkFixUserStore, false);

            this.chkLowPriceAlarm.IsChecked = this.m_configDB.OptLowPriceAlarm;
            chkLowPriceAlarm.Tag = this.chkLowPriceAlarm.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(this.chkLowPriceAlarm, false);

            this.chkLowPriceAlarmBuy.IsChecked = this.m_configDB.OptLowPriceAlarmBuy;
            chkLowPriceAlarmBuy.Tag = this.chkLowPriceAlarmBuy.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(this.chkLowPriceAlarmBuy, false);

            this.chkLowPriceAlarmBase.IsChecked = this.m_configDB.OptLowPriceAlarmBase;
            chkLowPriceAlarmBase.Tag = this.chkLowPriceAlarmBase.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(this.chkLowPriceAlarmBase, false);

            this.chkCngBasicUnit_Buy.IsChecked = this.m_configDB.OptCngBasicUnit_Buy;
            chkCngBasicUnit_Buy.Tag = this.chkCngBasicUnit_Buy.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(this.chkCngBasicUnit_Buy, false);

            this.chkCngBasicUnit_BuyOrd.IsChecked = this.m_configDB.OptCngBasicUnit_BuyOrd;
            chkCngBasicUnit_BuyOrd.Tag = this.chkCngBasicUnit_BuyOrd.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(this.chkCngBasicUnit_BuyOrd, false);

            this.chkCngBasicUnit_Sale.IsChecked = this.m_configDB.OptCngBasicUnit_Sale;
            chkCngBasicUnit_Sale.Tag = this.chkCngBasicUnit_Sale.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(this.chkCngBasicUnit_Sale, false);

            this.chkCngBasicUnit_SaleOrd.IsChecked = this.m_configDB.OptCngBasicUnit_SaleOrd;
            chkCngBasicUnit_SaleOrd.Tag = this.chkCngBasicUnit_SaleOrd.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(this.chkCngBasicUnit_SaleOrd, false);

            this.chkCngBasicUnit_Estimate_Ext.IsChecked = this.m_configDB.OptCngBasicUnit_Estimate_Ext;
            chkCngBasicUnit_Estimate_Ext.Tag = this.chkCngBasicUnit_Estimate_Ext.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(this.chkCngBasicUnit_Estimate_Ext, false);
            // The dependent boxes are enabled only when their parent box is loaded as checked.
            // Nothing here disables them.
            if (this.chkCngBasicUnit_Sale.IsChecked.Value == true)
            {
                this.chkCngBasicUnit_Estimate_Ext.IsEnabled = true;
            }

            this.chkCngBasicUnit_Special_SaleExt.IsChecked = this.m_configDB.OptCngBasicUnit_Special_SaleExt;
            chkCngBasicUnit_Special_SaleExt.Tag = this.chkCngBasicUnit_Special_SaleExt.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(this.chkCngBasicUnit_Special_SaleExt, false);
            if (this.chkCngBasicUnit_Sale.IsChecked.Value == true)
            {
                this.chkCngBasicUnit_Special_SaleExt.IsEnabled = true;
            }

            this.chkCngBasicUnit_Special_BuyExt.IsChecked = this.m_configDB.OptCngBasicUnit_Special_BuyExt;
            chkCngBasicUnit_Special_BuyExt.Tag = this.chkCngBasicUnit_Special_BuyExt.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(this.chkCngBasicUnit_Special_BuyExt, false);
            if (this.chkCngBasicUnit_Buy.IsChecked.Value == true)
            {
                this.chkCngBasicUnit_Special_BuyExt.IsEnabled = true;
            }

            this.chkRealBalanceYn.IsChecked = this.m_configDB.OptRealBalanceYn;
            chkRealBalanceYn.Tag = this.chkRealBalanceYn.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(this.chkRealBalanceYn, true);

            this.chkLockTaxedSale.IsChecked = this.m_configDB.OptLockTaxedSale;
            chkLockTaxedSale.Tag = this.chkLockTaxedSale.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(this.chkLockTaxedSale, false);

            this.chkLockAmount.IsChecked = this.m_configDB.OptLockAmount;
            chkLockAmount.Tag = this.chkLockAmount.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(this.chkLockAmount, false);

            this.chkEtaxOnly.IsChecked = this.m_configDB.OptEtaxOnlyYn;
            chkEtaxOnly.Tag = this.chkEtaxOnly.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator( this.chkEtaxOnly, false );

            this.chkSaleOfficeCopy.IsChecked = this.m_configDB.OptSaleOfficeBigoYn;
            chkSaleOfficeCopy.Tag = this.chkSaleOfficeCopy.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(this.chkSaleOfficeCopy, false);

            // Reads through GVar.ConfigDB, not m_configDB, and defaults to "True". bool.Parse
            // throws on any stored text other than true or false, in any letter case.
            this.chkSaleCngUnPub.IsChecked = bool.Parse(GVar.ConfigDB.GetValue("발행건수정시미발행", Boolean.TrueString));
            chkSaleCngUnPub.Tag = this.chkSaleCngUnPub.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(this.chkSaleCngUnPub, true);

            this.chkMinusStorehouse.IsChecked = this.m_configDB.OptReturnStoreHouseUse;
            chkMinusStorehouse.Tag = this.chkMinusStorehouse.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(this.chkMinusStorehouse, false);

            // Fills the combo box with storehouse items with no top item and preselects the stored
            // return-storehouse code. The selection is then saved as Tag for IsChanged.
            J3Main.Modules.FillComboBoxUtil.FillComboBoxData defItems = StoreHousesTable.GetFillComboBoxData(0, "");
            J3Main.Modules.FillComboBoxUtil.Fill(this.cmbStoreHouses, defItems, J3Main.Modules.FillComboBoxUtil.TopItemType.NONE, this.m_configDB.OptReturnStoreHouseCode );
            this.cmbStoreHouses.Tag = this.cmbStoreHouses.SelectedValue;

            int val1 = 0;
            // Both truncation boxes are hidden unless the addon value parses as an int equal to
            // the one constant tested. Their values are still loaded below and saved by Save
            // either way.
            if (!(int.TryParse(m_configDB.GetValue("addon_매출1원절사설정", "0"), out val1) && val1 == 851749))
            {
                chkSaleTrunc.Visibility = System.Windows.Visibility.Collapsed;
                chkBuyTrunc.Visibility = System.Windows.Visibility.Collapsed;
            }

            // These text options count as checked only when the stored text is exactly "True".
            // Each default decides the case where no value is stored: False for the truncation
            // boxes and True for the product-name boxes.
            this.chkSaleTrunc.IsChecked = (m_configDB.GetValue("매출1원절사", "False") == "True");
            this.chkSaleTrunc.Tag = this.chkSaleTrunc.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(this.chkSaleTrunc, false);

            this.chkBuyTrunc.IsChecked = (m_configDB.GetValue("매입1원절사", "False") == "True");
            this.chkBuyTrunc.Tag = this.chkBuyTrunc.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(this.chkBuyTrunc, false);

            // 단가변동표_무조건띄움
            this.chkPriceFluctuation.IsChecked = (m_configDB.GetValue("단가변동표무조건띄움", "False", true) == "True");
            this.chkPriceFluctuation.Tag = this.chkPriceFluctuation.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(this.chkPriceFluctuation, false);

            this.chkPnameBold.IsChecked = (m_configDB.GetValue("비고입력시상품명굵게표시", "True") == "True");
            this.chkPnameBold.Tag = this.chkPnameBold.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(this.chkPnameBold, false);

            this.chkMinusStorehouseNoMsg.IsChecked = this.m_configDB.OptReturnStoreHouseUseNoMsg;
            chkMinusStorehouseNoMsg.Tag = this.chkMinusStorehouseNoMsg.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(this.chkMinusStorehouseNoMsg, false);

            this.chkTaxProdName.IsChecked = (m_configDB.GetValue("국세청신고될대체상품명사용", "True" ) == "True");
            chkTaxProdName.Tag = this.chkTaxProdName.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(this.chkTaxProdName, false);

            if (GVar.ConfigDB.AddonBoxManage2 == true)
            {
                // 박스상품재고_구성품재고_표시
                this.chkBoxProdShowChildjQty.IsChecked = (m_configDB.GetValue("박스상품재고_구성품재고_표시", "False") == "True");
                chkBoxProdShowChildjQty.Tag = this.chkBoxProdShowChildjQty.IsChecked;
                PrefPanelHelper.DisplayDefaultIndicator(this.chkBoxProdShowChildjQty, false);
            }

            // Runs in the middle of loading. If the panel is not loaded yet, the check is put off
            // until its Loaded event.
            this.SetFixUserStoreEnabled();

            this.chkCustLock_Buy.IsChecked = m_configDB.OptCustLock_Buy;
            chkCustLock_Buy.Tag = this.chkCustLock_Buy.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(this.chkCustLock_Buy, false);

            this.chkCustLock_BuyOrd.IsChecked = m_configDB.OptCustLock_BuyOrd;
            chkCustLock_BuyOrd.Tag = this.chkCustLock_BuyOrd.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(this.chkCustLock_BuyOrd, false);

            this.chkCustLock_Sale.IsChecked = m_configDB.OptCustLock_Sale;
            chkCustLock_Sale.Tag = this.chkCustLock_Sale.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(this.chkCustLock_Sale, false);

            this.chkCustLock_SaleOrd.IsChecked = m_configDB.OptCustLock_SaleOrd;
            chkCustLock_SaleOrd.Tag = this.chkCustLock_SaleOrd.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(this.chkCustLock_SaleOrd, false);
        }

        /// <summary>
        /// Changes only whether the percent-alert box is enabled, never its checked state. Save
        /// still stores false for it while it is disabled.
        /// </summary>
        private void radioButton_Click(object sender, RoutedEventArgs e)
        {
            if (sender == this.m_radioButtons2[0])
            {
                this.chkPercentMessage.IsEnabled = false;
            }
            else if (sender == this.m_radioButtons2[1])
            {
                this.chkPercentMessage.IsEnabled = true;
            }
        }

        /// <summary>
        /// Opens a help page with the shell's default handler for the address.
        /// </summary>
        private void btnTaxProdName_Click(object sender, RoutedEventArgs e)
        {
            Process.Start("http://guide.example/manage/guide_view.php?code=77");
        }

        /// <summary>
        /// Opens another help page the same way.
        /// </summary>
        private void btnFixUserStore_Click(object sender, RoutedEventArgs e)
        {
            Process.Start("http://guide.example/manage/guide_view.php?code=83");
        }
        // c기초단위변경(매출)
        private void chkCngBasicUnit_Sale_Click(object sender, RoutedEventArgs e)
        {
            // Returns early when the args carry no RoutedEvent, as with a RoutedEventArgs made by
            // its parameterless constructor. Only real routed clicks change the dependent boxes.
            if (e.RoutedEvent == null) return;
            if (this.chkCngBasicUnit_Sale.IsChecked == true)
            {
                this.chkCngBasicUnit_Estimate_Ext.IsEnabled = true;
                this.chkCngBasicUnit_Special_SaleExt.IsEnabled = true;
            }
            else
            {
                this.chkCngBasicUnit_Estimate_Ext.IsEnabled = false;
                this.chkCngBasicUnit_Special_SaleExt.IsEnabled = false;
            }
        }
        // c기초단위변경(매입)
        private void chkCngBasicUnit_Buy_Click(object sender, RoutedEventArgs e)
        {
            // Same early return as the sale handler when no RoutedEvent is set.
            if (e.RoutedEvent == null) return;
            if (this.chkCngBasicUnit_Buy.IsChecked == true)
            {
                this.chkCngBasicUnit_Special_BuyExt.IsEnabled = true;
            }
            else
            {
                this.chkCngBasicUnit_Special_BuyExt.IsEnabled = false;
            }
        }

        /// <summary>
        /// Enables the fixed-user-store box only when the product store-code option is off. It is
        /// public so it can be called again from outside this panel.
        /// </summary>
        public void SetFixUserStoreEnabled()
        {
            // Before the panel is loaded, Window.GetWindow cannot find its host. The method
            // therefore adds a Loaded handler that calls it again, and returns.
            if (this.IsLoaded == false)
            {
                this.Loaded += delegate(object _, RoutedEventArgs __)
                {
                    this.SetFixUserStoreEnabled();
                };
                return;
            }

            // Uses the window hosting this panel, or else the application's main window. With
            // neither it returns, leaving the box as it was.
            Window mainWin = System.Windows.Window.GetWindow(this);
            if (mainWin == null)
            {
                mainWin = System.Windows.Application.Current.MainWindow;
                if (mainWin == null) return;
            }


            // Starts from the cached option. If a CheckBox named chkProdScode is in that window's
            // logical tree, its live state wins instead. For example, with chkProdScode checked,
            // val is false and the fixed-user-store box is disabled.
            bool val = !m_configDB.OptSetProdScode;
            var chkProdScode = LogicalTreeHelper.FindLogicalNode(mainWin, "chkProdScode") as CheckBox;
            if (chkProdScode != null) val = !(chkProdScode.IsChecked == true);

            // The null check protects against calls made before InitializeComponent has set the
            // field.
            if (this.chkFixUserStore != null)
            {
                this.chkFixUserStore.IsEnabled = val;
            }
        }

        /// <summary>
        /// Shows a fixed, multi-line information message about the customer-lock options, with an
        /// empty caption. It changes no settings.
        /// </summary>
        private void btnCustLock_Click(object sender, RoutedEventArgs e)
        {
            MjLib.MsgBox.ShowInformation( "해당 기능은 동일한 거래처에 대해 각 다른 로그인 사용자가 \r\n" +
                                                "동시에 전표를 등록하는 것을 방지합니다.\r\n\r\n" +
                                                "- 현재 로그인한 사용자가 작성중인 거래처에 대해\r\n" +
                                                "다른 사용자가 같은 거래처로 전표 등록을 시도하면\r\n" +
                                                "차단됩니다. \r\n\r\n" +
                                                "- 먼저 전표 입력한 사용자가 10분동안 전표를 등록/수정/삭제 \r\n" +
                                                "하지 않으면 거래처 전표 등록 차단 기능이 해제되어 \r\n" +
                                                "다른 사용자가 해당 거래처로 전표 등록/수정/삭제가\r\n" +
                                                "가능하게 됩니다. \r\n\r\n" +
                                                "- 동일한 사용자로 로그인하였을 경우에는 적용되지 않습니다. \r\n\r\n" +
                                                "- 해당 기능은 거래처 기준으로 적용됩니다. \r\n\r\n" +
                                                "- 해당 기능은 전표를 직접 등록했을 시에만 적용되며 \r\n" +
                                                "다른 화면에서 전표 생성하는 기능에는 적용되지 않습니다.", "" );
        }
    }
}

/*
 * Code-behind for a POS settings window that loads, shows and saves terminal, receipt and printer
 * options. The constructor gets a per-window config manager, widens the layout for any language
 * other than Korean, and can fit the height to the content. On load, a shared routine runs first
 * and can close the window. If it succeeds, the controls are prepared and LoadVan, LoadMain and
 * LoadReceipt run in that order. The starting terminal number and the office's licensee number are
 * then captured. On closing, the same config manager goes back to a shared save routine, and a
 * plain F2 press clicks the save button.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Speech.Synthesis;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;
using DevExpress.Xpf.Core;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using J3Main.UserControls;
using MjLib;
using System.Linq;

using System.Drawing.Printing;
using System.Printing;
using System.Windows.Controls;

namespace J3Main
{
    public partial class PosSetUpWindow : Window
    {
        /// <summary>
        /// Holds the terminal number text as it stood right after loading finished, so it keeps the
        /// first value and not later edits.
        /// </summary>
        private string sTerminalNo  = string.Empty;
        /// <summary>
        /// Filled from offices.comp_sn for the logged-in user's office when the window loads; it
        /// stays empty until then.
        /// </summary>
        private String sLicenseeNumber = "";
        /// <summary>
        /// Created in the constructor and passed to both WindowLoadedCommon and
        /// WindowClosingCommon, so loading and saving work on the same config object.
        /// </summary>
        private IConfigManager m_cfgForm;

        public PosSetUpWindow()
        {
            this.InitializeComponent();

            // GetType().Name keys the config to the runtime class name, so a subclass would get
            // its own entry.
            this.m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);

            //언어별 Globaliztion 설정.
            SetGlobalMode();

            // When the scroll option is off, the height follows the content; when it is on, the
            // height set in the markup stays.
            if(!GVar.ConfigDB.OptPosSettingScroll)
            {
                this.SizeToContent = SizeToContent.Height;
            }
        }

        private void SetGlobalMode()
        {
            // Any value other than exactly "ko-KR" takes the wide layout, including an empty or
            // differently cased setting.
            if (Settings.Default.Language != "ko-KR")
            {
                Width = 1200;       //폭이 넓어지는 것임.
                // Moves dpl to grid column 7 to use the extra width.
                Grid.SetColumn(this.dpl, 7);
                // These panels all get the same fixed height of 38 so their rows line up in the
                // wide layout.
                this.dplOutstanding.Height  = 38;
                this.dplSpecialPrice.Height = 38;
                this.dplDCview.Height       = 38;
                this.dplPosDisplay.Height   = 38;
                this.dbpNewSaleBefore.Height = 38;
                this.dplVatTypeUse.Height   = 38;
                this.dplOutsideLock.Height  = 38;
                this.dplEnd.Height          = 38;
                this.dck_P1Type_2.Height    = 38;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // A false result closes the window and returns at once, so no controls are prepared
            // and no database query runs.
            if(false == GMod.WindowLoadedCommon(this as Window, this.m_cfgForm))       //데이터를 불러오는 곳.
            {
                this.Close();
                return;
            }

            // InitControls runs first, so the printer, receipt type and tax type lists already
            // have items when the load methods run.
            this.InitControls();
            this.LoadVan();
            this.LoadMain();
            this.LoadReceipt();

            // Read after the load methods, so it holds the loaded terminal number.
            sTerminalNo = txtTerminalNo.Text;
            // The office code is joined into the SQL text as a number; the scalar result is stored
            // as a string.
            sLicenseeNumber = GVar.Db.ExecuteScalar("SELECT comp_sn FROM offices WHERE code = " + GVar.LoginUser.OfficeCode.ToString(), false);
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this as Window, this.m_cfgForm);    //데잍터를 저장하는 곳

            // Detaches the click handler before the window goes away.
            this.chkChangeCustNewSale.Click -= this.ChkChangeCustNewSale_Click;
        }
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Modifiers == 0 limits the shortcut to plain F2, so Ctrl+F2, Shift+F2 and similar are
            // ignored; Handled stops the key from reaching the focused control.
            if(e.Key == Key.F2 && e.KeyboardDevice.Modifiers == 0)
            {
                this.btnSave.PerformClick();
                e.Handled = true;
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {            
        }

        private void InitControls()
        {
            SetTheme();

            // Fills the receipt type choices before the receipt settings are loaded.
            FillComboBoxUtil.Fill(cmbReceiptType, ReceiptTable.GetFillComboBoxData2());

            SetPrint();

            // Starts with an empty search text; the finder allows adding a new customer and works
            // in sale mode.
            CustomersFindWindow.Params param = new CustomersFindWindow.Params("");
            param.IsAllowAddNew = true;
            param.BizMode = BizMode.SALE;
            this.fbCustomer.Parms = param;

            // Product set controls stay as defined in the markup unless the add-on is on, in which
            // case both are shown.
            if (GVar.ConfigDB.AddonProductSet)
            {
                chkProdSetType.Visibility = System.Windows.Visibility.Visible;
                btnProdSetType.Visibility = System.Windows.Visibility.Visible;
            }

            // The point display option is hidden when point management is off.
            if (!GVar.ConfigDB.AddonPointManage)
            {
                ChkPosDisplay_Point.Visibility = System.Windows.Visibility.Collapsed;
            }

            if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
            {
                dpOfficeCustomerBalanceShow.Visibility = System.Windows.Visibility.Visible;
            }

            //세금환급시 사용함.
            GroupBoxPassPort.Visibility = System.Windows.Visibility.Collapsed;

            // The passport group is collapsed first and shown again only with the tax refund
            // add-on, so it never depends on the markup default.
            if (GVar.ConfigDB.AddonTaxRefund)
                GroupBoxPassPort.Visibility = System.Windows.Visibility.Visible;
 
            // Each row of code dictionary 4 becomes an object with an int code and a string name;
            // Convert.ToInt32 throws if a code is DBNull or not numeric.
            var code = GMod.GetCodeDictionary(4).AsEnumerable().Select(r => new { code = Convert.ToInt32(r["code"]), name = r["name"].ToString() }).ToList();
            // With "code" as the value path, SelectedValue is the int code and the list shows the
            // name.
            cmbTaxType.SelectedValuePath = "code";
            cmbTaxType.DisplayMemberPath = "name";

            cmbTaxType.ItemsSource = code;   
        }
        private void SetPrint()
        {
            string strPrintDrive = string.Empty;

            // Adds every installed printer name to the items; calling this again would add the
            // names a second time.
            foreach (string printerName in PrinterSettings.InstalledPrinters)
            {
                cmbPrint_Setting.Items.Add(printerName);
            }

            // The default queue name is looked up only when DrivePrintYn is true; otherwise
            // strPrintDrive stays empty.
            if (GMod.DrivePrintYn())
            {
                LocalPrintServer printServer = new LocalPrintServer();
                // A missing default queue gives an empty string instead of null.
                strPrintDrive = printServer.DefaultPrintQueue?.FullName ?? string.Empty;
            }

            // With no saved receipt printer, the default queue name is selected. If DrivePrintYn
            // is false, that name is empty, matches no printer, and nothing is selected.
            if (Settings.Default.Printer_PosReceipt == "")
            {
                cmbPrint_Setting.SelectedItem = strPrintDrive;
            }
            else
            {
                // A saved name that is no longer installed matches no item, so nothing is
                // selected.
                cmbPrint_Setting.SelectedItem = Settings.Default.Printer_PosReceipt;
            }
        }


        /// <summary>
        /// 컨트롤 모양을 설정한다.
        /// </summary>
        private void SetTheme()
        {
            // Every check box and radio button listed here gets the VS2010 theme, so they look the
            // same whatever theme the rest of the window uses.
            ThemeManager.SetThemeName(this.chkOutsidePaymentlLock, "VS2010");
            ThemeManager.SetThemeName(this.ChkTerminalNoLock, "VS2010");
            ThemeManager.SetThemeName(this.chkNoSign, "VS2010");
            ThemeManager.SetThemeName(this.chkKcpSelfPrint, "VS2010");
            ThemeManager.SetThemeName(this.chkKcpPrintYn, "VS2010");
            ThemeManager.SetThemeName(this.chkLocalSet, "VS2010");
            ThemeManager.SetThemeName(this.chkPointYn, "VS2010");
            ThemeManager.SetThemeName(this.ChkOpenCD, "VS2010");
            ThemeManager.SetThemeName(this.chkNoQMsg, "VS2010");
            ThemeManager.SetThemeName(this.chkNewSaleNoQust, "VS2010");
            ThemeManager.SetThemeName(this.ChkViewStock, "VS2010");
            ThemeManager.SetThemeName(this.ChkTotalView, "VS2010");
            ThemeManager.SetThemeName(this.chkCRCardLodWrite, "VS2010");
            ThemeManager.SetThemeName(this.chkAutoDC, "VS2010");
            ThemeManager.SetThemeName(this.chkDCview, "VS2010");
            ThemeManager.SetThemeName(this.chkDCFieldview, "VS2010");
            ThemeManager.SetThemeName(this.chkChangeCustomer, "VS2010");
            ThemeManager.SetThemeName(this.chkEditCustMsg, "VS2010");
            ThemeManager.SetThemeName(this.ChkPosDisplay, "VS2010");
            ThemeManager.SetThemeName(this.ChkPosDisplay_Misu, "VS2010");
            ThemeManager.SetThemeName(this.chkAddOutstanding, "VS2010");
            ThemeManager.SetThemeName(this.chkViewReceive, "VS2010");
            ThemeManager.SetThemeName(this.chkNewSaleBefore, "VS2010");
            ThemeManager.SetThemeName(this.chkSaleDirectSave, "VS2010");
            ThemeManager.SetThemeName(this.chkSpecialPrice, "VS2010");
            ThemeManager.SetThemeName(this.chkSaveTax, "VS2010");
            ThemeManager.SetThemeName(this.chkVatTypeUse, "VS2010");
            ThemeManager.SetThemeName(this.rdoClose1, "VS2010");
            ThemeManager.SetThemeName(this.rdoClose2, "VS2010");
            ThemeManager.SetThemeName(this.rdoClose3, "VS2010");
            ThemeManager.SetThemeName(this.chkCardBillType, "VS2010");
            ThemeManager.SetThemeName(this.chkRePrint, "VS2010");
            ThemeManager.SetThemeName(this.chkPrintDc, "VS2010");
            ThemeManager.SetThemeName(this.chkSumQnt, "VS2010");
            ThemeManager.SetThemeName(this.rdoPrintType1, "VS2010");
            ThemeManager.SetThemeName(this.rdoPrintType2, "VS2010");
            ThemeManager.SetThemeName(this.chk2Line, "VS2010");
            ThemeManager.SetThemeName(this.chk2Line_OnlyPname, "VS2010");
            ThemeManager.SetThemeName(this.chkPrintNotIncludeDisCount, "VS2010");
            ThemeManager.SetThemeName(this.chkReturnReceipt, "VS2010");
            ThemeManager.SetThemeName(this.chkWindowFix, "VS2010");
            ThemeManager.SetThemeName(this.chkChangeMes, "VS2010");
            ThemeManager.SetThemeName(this.chkTerminalChk, "VS2010");
            ThemeManager.SetThemeName(this.chkCheckPrintCard, "VS2010");
            ThemeManager.SetThemeName(this.chkNoMsg, "VS2010");
            ThemeManager.SetThemeName(this.chkPosSeqYn, "VS2010");
            ThemeManager.SetThemeName(this.chkReceiptNumAskYn, "VS2010");
            ThemeManager.SetThemeName(this.chkNoDc, "VS2010");
            ThemeManager.SetThemeName(this.chkSumTotalCash, "VS2010");
            ThemeManager.SetThemeName(this.chkNotPrintRainCheck, "VS2010");
            ThemeManager.SetThemeName(this.chkCheckQntZero, "VS2010");
            ThemeManager.SetThemeName(this.chkSearchMyHoldData, "VS2010");
            ThemeManager.SetThemeName(this.chkMisuZeroReceive, "VS2010");
            ThemeManager.SetThemeName(this.chkChangeCharge, "VS2010");
            ThemeManager.SetThemeName(this.chkAddQty, "VS2010");
            ThemeManager.SetThemeName(this.chkPrintOrderNumber, "VS2010");
            ThemeManager.SetThemeName(this.chkReceipt, "VS2010");
            ThemeManager.SetThemeName(this.chkCheckPrintCard, "VS2010");
            ThemeManager.SetThemeName(this.chkAutoCustMemo, "VS2010");
            ThemeManager.SetThemeName(this.chkKaKao, "VS2010");
            ThemeManager.SetThemeName(this.chkAmountPoint, "VS2010");
            ThemeManager.SetThemeName(this.chkSearchPos, "VS2010");
            ThemeManager.SetThemeName(this.chkPosLogoYn, "VS2010");
            ThemeManager.SetThemeName(this.chkFocusInput, "VS2010");
            ThemeManager.SetThemeName(this.chkBeforeReceiptType, "VS2010");
            ThemeManager.SetThemeName(this.chkChangeCustNewSale, "VS2010");

            ThemeManager.SetThemeName(this.chkProdSetType, "VS2010");
            ThemeManager.SetThemeName(this.chkShowRcptBtn, "VS2010");
            ThemeManager.SetThemeName(this.chkArbitraryProdReCalNot, "VS2010");

            ThemeManager.SetThemeName(this.ChkPosDisplay_Point, "VS2010");
            ThemeManager.SetThemeName(this.ChkPosDisplay_HideAD, "VS2010");

            ThemeManager.SetThemeName(this.chk_lock_NotPCSetting, "VS2010");

            // Themed only under the same add-on flag that makes its panel visible in InitControls.
            if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
            {
                ThemeManager.SetThemeName(this.chkOfficeCustomerBalanceShow, "VS2010");
            }

            ThemeManager.SetThemeName(this.chkFirstCursorCustomer, "VS2010");

            ThemeManager.SetThemeName(this.chkSaleHoldCcode, "VS2010");                    
            
            // The default card approval type and automatic price input check boxes get the same
            // theme as the rest.
            ThemeManager.SetThemeName(this.chkDefaultCardApprovalType, "VS2010");
            ThemeManager.SetThemeName(this.chkDefaultInputAutoPrice, "VS2010");
     

        }
    }
}

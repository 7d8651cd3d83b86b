/*
 * Hosts an order-management grid window: on load it restores filter choices from per-user
 * settings, fills the status and site pickers, and shows or hides buttons and grid columns
 * depending on two add-on flags in the shared configuration. After rendering it checks view
 * permission before running any database set-up, then wires function keys to the toolbar buttons.
 * A background query is tracked by m_bQuerying, m_thQuery, m_tmrQuery and m_bQueryCancel; while
 * m_bQuerying is set, the query button and every shortcut key do nothing, and closing the window
 * raises the cancel flag and stops the timer.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using DevExpress.Xpf.Grid;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using MjLib;
using MjWpfControls;
using System.Diagnostics;
using DevExpress.Xpf.Core.ConditionalFormatting;
using System.Data.SqlTypes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Runtime.Caching;
using System.ComponentModel;
using System.Windows.Threading;
using System.Runtime.Remoting.Messaging;
using ZXing;

namespace J3Main
{
    [DesignTimeVisible(false)]
    public partial class PlayAuto20OrderManageUC : MdiChildCommon
    {
        DataTable m_dtTable;
        private readonly CallaVel.DbObject.Options m_configDB;
        private readonly IConfigManager m_cfgForm;
        private readonly IConfigManager m_cfgGrid;
        DataTable m_dtTable_Err;
        private int m_iOcode;
        private int m_iSyncType;
        DataTable m_dtTableRecTemp;

        private string m_sShopCardCode = string.Empty;
        private string m_sShopCardText = string.Empty;
        private double m_dShopCardFee = 0;
        private string m_sShopVirtualCode = string.Empty;
        private string m_sShopVirtualText = string.Empty;
        private double m_dShopVirtualFee = 0;

        private string m_sShopTransCode = string.Empty;
        private string m_sShopTransText = string.Empty;
        private double m_dShopTransFee = 0;

        private int m_PlayAutoKey = -1;
        private int m_sPcode_Delivery = -1;
        private string m_sPname_Delivery = string.Empty;

        private string m_sCcode_Link; // 출고요청코드

        private readonly ModPlayAuto20 m_ModPlayAuto20;

        private bool m_bQuerying;
        /// <summary>
        /// Marked volatile because Window_Closing sets it on the UI thread, and the flag is meant
        /// to be read from another thread, which must see the change without caching.
        /// </summary>
        private volatile bool m_bQueryCancel;
        private Thread m_thQuery;
        private DispatcherTimer m_tmrQuery;
        private int m_nQueryFetched;
        private int m_nQueryTotal;
        private Stopwatch m_swQuery = new Stopwatch();

        public PlayAuto20OrderManageUC()
        {
            InitializeComponent();
            m_configDB = GVar.ConfigDB;
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            // The grid settings are keyed by the form settings' ID, so this line must follow the
            // m_cfgForm assignment.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_dtTable_Err = null;
            m_sCcode_Link = string.Empty;

            m_ModPlayAuto20 = ModPlayAuto20.Instance;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // InitControls returns false only when LoadedCommon fails.
            if (!InitControls())
            {
                Close();
            }
            SetApiCodeSetting();
        }

        private bool InitControls()
        {
            if (!LoadedCommon(m_cfgForm))
            {
                return false;
            }
            if (GVar.ConfigDB.AddonMarsaYn == true)
            {
                btnSaleStay.Visibility = Visibility.Visible;
            }

            InsertOrderStatus();
            // The status combo gets an ALL entry on top, and SelectAllItems then checks every
            // entry, so by default no status filter is applied.
            FillComboBoxUtil.Fill(this.cmbOrderStatus, PlayAutoKeyTable.GetFillComboBoxData_Code(3),
           FillComboBoxUtil.TopItemType.ALL);

            cmbOrderStatus.SelectAllItems();
            // Saved indexes are stored as strings and parsed back. A missing key yields "0", so
            // the first item is selected; a stored value that is not an integer makes Int32.Parse
            // throw.
            cmbDateType.SelectedIndex = Int32.Parse(m_cfgForm.GetValue("플레이오토20날짜Type", "0"));
            dtpDate.ToDay();
            dtpDate2.ToDay();
            // Unlike the other date combo, this index is fixed at 7 and is not restored from user
            // settings.
            cmbDateType2.SelectedIndex = 7;

            // The default is false.ToString(), which is "False", so a user with no saved value
            // starts with the expander collapsed.
            expander1.IsExpanded = bool.Parse(m_cfgForm.GetValue("expander1", false.ToString()));
            cmbOrdProcess.SelectedIndex = 0;
            cmbTrans.SelectedIndex = Int32.Parse(m_cfgForm.GetValue("처리여부", "0"));
            cmbSearchKey.SelectedIndex = Int32.Parse(m_cfgForm.GetValue("검색항목", "0"));
            cmbSearchType.SelectedIndex = Int32.Parse(m_cfgForm.GetValue("검색타입", "0"));

            // 출고요청등록 설정
            if (GVar.ConfigDB.AddonChltmdans == true)
            {
                btnSaleRequest.Visibility = Visibility.Visible;
                cmbSaleRequest.Visibility = Visibility.Visible;
                btnSaleRequestDel.Visibility = Visibility.Visible;
                cmbSaleRequest.SelectedIndex = Int32.Parse(m_cfgForm.GetValue("출고요청처리여부", "0"));

                btnSaleRequest.Visibility = Visibility.Visible;
                dpSaleRequest.Visibility = Visibility.Visible;
            }

            InitSpread();
            InitFormConfig();
            // Copy() gives this window its own error table, so rows added here do not change the
            // table returned by GetSLErrEmptyTable.
            this.m_dtTable_Err = BaseClasses.ModShopLinker.GetSLErrEmptyTable().Copy();

            FillComboBoxUtil.Fill(cmbPlayAuto_Key, PlayAuto20SiteTable.GetFillComboBoxData(),
                FillComboBoxUtil.TopItemType.ALL);

            cmbPlayAuto_Key.SelectAllItems();

            return true;
        }

        void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this);
            // Quantity columns use the quantity decimal setting, while pay_amt, sales and
            // ship_cost use the amount decimal setting.
            dataGrid1.SetColumnTypeNumber("sale_cnt", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("pay_amt", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("sales", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("ship_cost", GVar.ConfigDB.OptAmtDecNum);

            // Visible and ShowInColumnChooser are set together, so when the add-on is off the user
            // also cannot bring the column back from the column chooser.
            if (GVar.ConfigDB.AddonMarsaYn == false)
            {
                dataGrid1.Columns.GetColumnByFieldName("sale_ss_trans").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("sale_ss_trans").ShowInColumnChooser = false;
            }
            else
            {
                dataGrid1.Columns.GetColumnByFieldName("sale_ss_trans").Visible = true;
                dataGrid1.Columns.GetColumnByFieldName("sale_ss_trans").ShowInColumnChooser = true;
            }
            // Same pattern as above: request_trans follows the AddonChltmdans flag, which also
            // controls the request buttons in InitControls.
            if (GVar.ConfigDB.AddonChltmdans == false)
            {
                dataGrid1.Columns.GetColumnByFieldName("request_trans").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("request_trans").ShowInColumnChooser = false;
            }
            else
            {
                dataGrid1.Columns.GetColumnByFieldName("request_trans").Visible = true;
                dataGrid1.Columns.GetColumnByFieldName("request_trans").ShowInColumnChooser = true;
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The permission check runs before PlayAutoDBPatch. The return stops the patch and key
            // set-up from running for a window that is already closing.
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.VIEW_OR_USE))
            {
                Close();
                return;
            }
            PlayAutoDBPatch();
            SetPlayAutoKey();

            // A missing setting counts as "0", so the delivery item is looked up unless the
            // setting is explicitly something else.
            if (m_configDB.GetValue("플레이오토20_배송비전표처리여부", "0") == "0")
            {
                GetPlayAutoKeyDeliveryItem();
            }
        }

        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // The cancel flag is raised before the timer stops and the layout is saved, so a
            // running query can see it as early as possible.
            m_bQueryCancel = true;

            if (m_tmrQuery != null) m_tmrQuery.Stop();

            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Every shortcut is ignored while a query runs, so the window cannot be closed,
            // printed or re-queried mid-load through the keyboard.
            if (m_bQuerying) return;

            switch (e.Key)
            {
                case System.Windows.Input.Key.Escape:
                    // Only the bare key counts; for example, Shift+Escape falls through unhandled.
                    // PerformClick goes through the button's click handler, so the same permission
                    // and querying checks apply as for a mouse click.
                    if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
                case System.Windows.Input.Key.F4:
                    if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnDel);
                        e.Handled = true;
                    }
                    break;
                case System.Windows.Input.Key.F5:
                    if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnQuery);
                        e.Handled = true;
                    }
                    break;
                case System.Windows.Input.Key.F7:
                    if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnPrint);
                        e.Handled = true;
                    }
                    break;
                case System.Windows.Input.Key.F8:
                    if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnExcel);
                        e.Handled = true;
                    }
                    break;
            }
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing needs the (GV)PrintYn permission; without it the user gets a message and no
            // dialog opens.
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false, true))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }
            MjDataGridPrintContent info = new MjDataGridPrintContent();
            info.Header.Title = Title;
            info.IsUseHeaderTop();

            // The header shows the main range, for example "(A~B)". When the second date filter is
            // checked it becomes "(A~B)  [Type C~D]". The ?. on cbi leaves the type text empty
            // rather than throwing if the selected item is not a ComboBoxItem.
            info.Header_Top.CenterText = "(" + dtpDate.Text1 + "~" + dtpDate.Text2 + ")";
            if (chkDate2.IsChecked == true)
            {
                ComboBoxItem cbi = cmbDateType2.SelectedItem as ComboBoxItem;
                info.Header_Top.CenterText = info.Header_Top.CenterText + "  " + "[" + cbi?.Content + " " + dtpDate2.Text1 + "~" + dtpDate2.Text2 + "]";
            }

            info.IsLandscape = true;
            dataGrid1.PrintDialog(info);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // This guard stops a second RefreshSheet from starting while one is still running.
            if (m_bQuerying) return;
            RefreshSheet(true);
        }

    }
}

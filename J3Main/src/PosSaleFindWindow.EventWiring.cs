/*
 * Attaches handlers in this partial class to the window's lifecycle events and to its buttons,
 * check boxes, radio buttons, combo boxes, deal number box and result grid, so user actions reach
 * their handlers. ConnectEvents must run once, after the named controls exist; a second call
 * subscribes every handler again, so each one would then run twice per event.
 */
using System.Windows;
using System.Windows.Controls;
using System.Data.OleDb;
using OpenNETCF.Desktop.Communication;



using J3Main.Properties;


using Microsoft.CSharp.RuntimeBinder;

using System.Net.Http;
using MjLib;
using System.Runtime.Caching;
using System.Runtime.ExceptionServices;
using OpenNETCF.Desktop;
using System.Net.Http.Headers;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using System.IO.Ports;
using Newtonsoft.Json.Serialization;
using DevExpress.XtraReports.UI;
using DevExpress.XtraPrinting;

using System.Windows.Threading;
using System.Windows.Interop;
using MjWpfControls;


namespace J3Main
{
    /// <summary>
    /// PosSaleFindWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PosSaleFindWindow : Window
    {
        //화면 이벤트 연결
        private void ConnectEvents()
        {
            // Loaded fires before ContentRendered, which comes after the first render;
            // PreviewKeyDown tunnels, so the window sees keys before the focused control does.
            this.Loaded += Window_Loaded;
            this.PreviewKeyDown += Window_PreviewKeyDown;
            this.ContentRendered += Window_ContentRendered;
            this.Closing += Window_Closing;

            btnSelect.Click += btnSelect_Click;
            btnQuery.Click += btnQuery_Click;
            btnExcel.Click += btnExcel_Click;
            btnClose.Click += btnClose_Click;
            btnRecvCancel.Click += btnRecvCancel_Click;
            btnCashRcpt.Click += btnCashRcpt_Click;
            btnSaleCopy.Click += btnSaleCopy_Click;
            btnDeleteCredit.Click += btnDeleteCredit_Click;
            btnOption.Click += btnOption_Click;
            btnPrint.Click += btnPrint_Click;
            btnMinusAll.Click += btnMinusAll_Click;
            btnReSale.Click += btnReSale_Click;
            btnMinusMisu.Click += btnMinusMisu_Click;
            btnRPT_Pos.Click += btnRPT_Pos_Click;
            btnHelp.Click += btnHelp_Click;

            // Click fires when the user toggles the box, not when IsChecked is set in code.
            chkMisuReceive.Click += chkMisuReceive_Click;
            chkNoReceipt.Click += chkNoReceipt_Click;

            rdoAll.Click += rdoAll_Click;
            rdoOnLine.Click += rdoOnLine_Click;
            rdoOffLine.Click += rdoOffLine_Click;

            CmbUserType.SelectionChanged += CmbUserType_SelectionChanged;
            cmbReceiptYn.SelectionChanged += cmbReceiptYn_SelectionChanged;

            // Both limit radio buttons share one handler, which receives the clicked button as
            // sender.
            rdoLimit0.Click += RadioButton_Click;
            rdoLimit1.Click += RadioButton_Click;

            CmbSearchType.SelectionChanged += CmbSearchType_SelectionChanged;

            txtDealListNum.KeyDown += txtDealListNum_KeyDown;
            // TextChanged fires on every edit, including text set from code, while KeyDown only
            // sees key presses.
            txtDealListNum.TextChanged += txtDealListNum_TextChanged;

            CmbInClusion3S.SelectionChanged += CmbInClusion3S_SelectionChanged;

            // Because PreviewKeyDown tunnels, this handler runs before the grid's own key
            // handling.
            dataGrid1.PreviewKeyDown += dataGrid1_PreviewKeyDown;
            dataGrid1.CurrentItemChanged += dataGrid1_CurrentItemChanged;

            dataview.RowDoubleClick += dataview_RowDoubleClick;
        }
    }
}

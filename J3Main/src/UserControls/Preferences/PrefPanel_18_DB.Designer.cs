namespace J3Main.UserControls.Preferences
{
    /// <summary>
    ///PrefPanel_18_DB에 대한 상호 작용 논리
    ///</summary>
    public partial class PrefPanel_18_DB : System.Windows.Controls.UserControl, J3Main.BaseClasses.IPreferences, System.Windows.Markup.IComponentConnector {
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.sp_Main = ((System.Windows.Controls.StackPanel)(target));
            
            #line 17 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            this.sp_Main.MouseRightButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.sp_Main_MouseRightButtonDown);
            
            #line default
            #line hidden
            return;
            case 2:
            this.chkRepairYn = ((System.Windows.Controls.CheckBox)(target));
            
            #line 30 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            this.chkRepairYn.MouseRightButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.chkRepairYn_MouseRightButtonDown);
            
            #line default
            #line hidden
            
            #line 30 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            this.chkRepairYn.Click += new System.Windows.RoutedEventHandler(this.chkRepairYn_Click);
            
            #line default
            #line hidden
            return;
            case 3:
            this.chkPosSettingScroll = ((System.Windows.Controls.CheckBox)(target));
            
            #line 35 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            this.chkPosSettingScroll.Click += new System.Windows.RoutedEventHandler(this.chkPosSettingScroll_Click);
            
            #line default
            #line hidden
            return;
            case 4:
            this.pnlCheckSpace2 = ((System.Windows.Controls.DockPanel)(target));
            return;
            case 5:
            this.chkSpaceCut = ((System.Windows.Controls.CheckBox)(target));
            
            #line 42 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            this.chkSpaceCut.Click += new System.Windows.RoutedEventHandler(this.chkSpaceCut_Click);
            
            #line default
            #line hidden
            return;
            case 6:
            this.btnBizMode = ((System.Windows.Controls.Button)(target));
            
            #line 54 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            this.btnBizMode.Click += new System.Windows.RoutedEventHandler(this.btnBizMode_Click);
            
            #line default
            #line hidden
            return;
            case 7:
            this.pnlCheckCompSn = ((System.Windows.Controls.DockPanel)(target));
            return;
            case 8:
            this.chkCompSn = ((System.Windows.Controls.CheckBox)(target));
            
            #line 73 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            this.chkCompSn.Click += new System.Windows.RoutedEventHandler(this.chkCompSn_Click);
            
            #line default
            #line hidden
            return;
            case 9:
            this.btnCompSn = ((System.Windows.Controls.Button)(target));
            
            #line 85 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            this.btnCompSn.Click += new System.Windows.RoutedEventHandler(this.btnCompSn_Click);
            
            #line default
            #line hidden
            return;
            case 10:
            this.pnlAutoCalMoveAvgYN = ((System.Windows.Controls.DockPanel)(target));
            return;
            case 11:
            this.chkAutoCalMoveAvgYN = ((System.Windows.Controls.CheckBox)(target));
            
            #line 104 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            this.chkAutoCalMoveAvgYN.Click += new System.Windows.RoutedEventHandler(this.chkAutoCalMoveAvgYN_Click);
            
            #line default
            #line hidden
            return;
            case 12:
            this.chkExcelDecNum = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 13:
            this.btnExcelDecNum = ((System.Windows.Controls.Button)(target));
            
            #line 133 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            this.btnExcelDecNum.Click += new System.Windows.RoutedEventHandler(this.btnExcelDecNum_Click);
            
            #line default
            #line hidden
            return;
            case 14:
            this.chkCostBuyPrice = ((System.Windows.Controls.CheckBox)(target));
            
            #line 142 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            this.chkCostBuyPrice.MouseMove += new System.Windows.Input.MouseEventHandler(this.chkCostBuyPrice_MouseMove);
            
            #line default
            #line hidden
            return;
            case 15:
            this.grpAutoPnorm = ((System.Windows.Controls.GroupBox)(target));
            return;
            case 16:
            this.DPPnorm = ((System.Windows.Controls.DockPanel)(target));
            return;
            case 17:
            this.btnAllUpdatePnorm = ((System.Windows.Controls.Button)(target));
            
            #line 147 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            this.btnAllUpdatePnorm.Click += new System.Windows.RoutedEventHandler(this.btnAllUpdatePnorm_Click);
            
            #line default
            #line hidden
            return;
            case 18:
            this.m_curProgressBar = ((System.Windows.Controls.ProgressBar)(target));
            return;
            case 19:
            this.sp_RepairInt = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 20:
            this.btnRepairInit = ((System.Windows.Controls.Button)(target));
            
            #line 163 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            this.btnRepairInit.Click += new System.Windows.RoutedEventHandler(this.btnRepairInit_Click);
            
            #line default
            #line hidden
            return;
            case 21:
            this.grbShopLinker = ((System.Windows.Controls.GroupBox)(target));
            return;
            case 22:
            this.txtShopLinkerCode = ((MjWpfControls.MjTextBox)(target));
            return;
            case 23:
            this.btnCert = ((System.Windows.Controls.Button)(target));
            
            #line 220 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            this.btnCert.Click += new System.Windows.RoutedEventHandler(this.btnCert_Click);
            
            #line default
            #line hidden
            return;
            case 24:
            this.txtShopLinkerID = ((MjWpfControls.MjTextBox)(target));
            return;
            case 25:
            this.cmbShopLinkerOffice = ((MjWpfControls.MjComboBox)(target));
            return;
            case 26:
            this.cmbShopLinkerProdCode = ((MjWpfControls.MjComboBox)(target));
            return;
            case 27:
            this.chkShopLinkerSkuYn = ((System.Windows.Controls.CheckBox)(target));
            
            #line 287 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            this.chkShopLinkerSkuYn.Click += new System.Windows.RoutedEventHandler(this.chkShopLinkerSkuYn_Click);
            
            #line default
            #line hidden
            return;
            case 28:
            this.grbGodo5Main = ((System.Windows.Controls.GroupBox)(target));
            return;
            case 29:
            this.btnUpdateManualStart = ((System.Windows.Controls.Button)(target));
            
            #line 299 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            this.btnUpdateManualStart.Click += new System.Windows.RoutedEventHandler(this.btnUpdateManualStart_Click);
            
            #line default
            #line hidden
            return;
            case 30:
            this.btnGodo5KeyDel = ((System.Windows.Controls.Button)(target));
            
            #line 311 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            this.btnGodo5KeyDel.Click += new System.Windows.RoutedEventHandler(this.btnGodo5KeyDel_Click);
            
            #line default
            #line hidden
            return;
            case 31:
            this.dataGrid_Godo5 = ((MjWpfControls.MjDataGrid)(target));
            return;
            case 32:
            this.col_name = ((DevExpress.Xpf.Grid.GridColumn)(target));
            return;
            case 33:
            this.col_partner_key = ((DevExpress.Xpf.Grid.GridColumn)(target));
            return;
            case 34:
            this.col_api_key = ((DevExpress.Xpf.Grid.GridColumn)(target));
            return;
            case 35:
            this.col_oname = ((DevExpress.Xpf.Grid.GridColumn)(target));
            
            #line 427 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            this.col_oname.Validate += new DevExpress.Xpf.Grid.GridCellValidationEventHandler(this.GridColumnOname_Validate1);
            
            #line default
            #line hidden
            return;
            case 36:
            
            #line 476 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            ((DevExpress.Xpf.Editors.ButtonInfo)(target)).Click += new System.Windows.RoutedEventHandler(this.ButtonEditSettings_DefaultButtonClick_o);
            
            #line default
            #line hidden
            return;
            case 37:
            this.col_comp_name = ((DevExpress.Xpf.Grid.GridColumn)(target));
            
            #line 538 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            this.col_comp_name.Validate += new DevExpress.Xpf.Grid.GridCellValidationEventHandler(this.GridColumnCname_Validate1);
            
            #line default
            #line hidden
            return;
            case 38:
            
            #line 587 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            ((DevExpress.Xpf.Editors.ButtonInfo)(target)).Click += new System.Windows.RoutedEventHandler(this.ButtonEditSettings_DefaultButtonClick);
            
            #line default
            #line hidden
            return;
            case 39:
            this.col_sync_type = ((DevExpress.Xpf.Grid.GridColumn)(target));
            return;
            case 40:
            this.cmbColSyncType = ((DevExpress.Xpf.Editors.Settings.ComboBoxEditSettings)(target));
            return;
            case 41:
            this.col_code = ((DevExpress.Xpf.Grid.GridColumn)(target));
            return;
            case 42:
            this.col_ocode = ((DevExpress.Xpf.Grid.GridColumn)(target));
            return;
            case 43:
            this.col_ccode = ((DevExpress.Xpf.Grid.GridColumn)(target));
            return;
            case 44:
            this.col_code1 = ((DevExpress.Xpf.Grid.GridColumn)(target));
            return;
            case 45:
            this.dataview_Godo5 = ((DevExpress.Xpf.Grid.TableView)(target));
            
            #line 617 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            ((System.Windows.UIElement)(this.dataview_Godo5)).PreviewKeyDown += new System.Windows.Input.KeyEventHandler(this.dataview_Godo5_PreviewKeyDown);
            
            #line default
            #line hidden
            
            #line 617 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            ((DevExpress.Xpf.Grid.GridViewBase)(this.dataview_Godo5)).CellValueChanged += new DevExpress.Xpf.Grid.CellValueChangedEventHandler(this.dataview_Godo5_CellValueChanged);
            
            #line default
            #line hidden
            
            #line 617 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            ((System.Windows.UIElement)(this.dataview_Godo5)).GotFocus += new System.Windows.RoutedEventHandler(this.dataview_Godo5_GotFocus);
            
            #line default
            #line hidden
            
            #line 617 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            ((DevExpress.Xpf.Grid.GridViewBase)(this.dataview_Godo5)).ShownEditor += new DevExpress.Xpf.Grid.EditorEventHandler(this.dataview_Godo5_ShownEditor);
            
            #line default
            #line hidden
            return;
            case 46:
            this.chkProdMutilYn = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 47:
            this.chkPordNewYn = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 48:
            this.chkStockSyncYn = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 49:
            this.chkAllalorOrdCopyYn = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 50:
            this.grbilogenDelivery = ((System.Windows.Controls.GroupBox)(target));
            return;
            case 51:
            this.txtilogenDeliveryId = ((MjWpfControls.MjTextBox)(target));
            return;
            case 52:
            this.txtilogenDeliveryPw = ((System.Windows.Controls.PasswordBox)(target));
            return;
            case 53:
            this.dckIlogenVia = ((System.Windows.Controls.DockPanel)(target));
            return;
            case 54:
            this.cmbIlogenVia = ((MjWpfControls.MjComboBox)(target));
            return;
            case 55:
            this.dckIlogenType = ((System.Windows.Controls.DockPanel)(target));
            return;
            case 56:
            this.cmbIlogenType = ((MjWpfControls.MjComboBox)(target));
            return;
            case 57:
            this.chkNotMaskReceiverName = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 58:
            this.chkNotMaskReceiverPhone = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 59:
            this.chkNotMaskSenderName = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 60:
            this.chkNotMaskSenderPhone = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 61:
            this.grbCjDelivery = ((System.Windows.Controls.GroupBox)(target));
            return;
            case 62:
            this.btnCjDeliveryKeyDel = ((System.Windows.Controls.Button)(target));
            
            #line 695 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            this.btnCjDeliveryKeyDel.Click += new System.Windows.RoutedEventHandler(this.btnCjDeliveryKeyDel_Click);
            
            #line default
            #line hidden
            return;
            case 63:
            this.dataGrid_CjDelivery = ((MjWpfControls.MjDataGrid)(target));
            return;
            case 64:
            this.colcj_custid = ((DevExpress.Xpf.Grid.GridColumn)(target));
            return;
            case 65:
            this.colcj_custname = ((DevExpress.Xpf.Grid.GridColumn)(target));
            return;
            case 66:
            this.colcj_invoicest = ((DevExpress.Xpf.Grid.GridColumn)(target));
            return;
            case 67:
            this.colcj_invoiceend = ((DevExpress.Xpf.Grid.GridColumn)(target));
            return;
            case 68:
            this.colcj_oname = ((DevExpress.Xpf.Grid.GridColumn)(target));
            
            #line 823 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            this.colcj_oname.Validate += new DevExpress.Xpf.Grid.GridCellValidationEventHandler(this.GridColumnOname_ValidateCj);
            
            #line default
            #line hidden
            return;
            case 69:
            
            #line 872 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            ((DevExpress.Xpf.Editors.ButtonInfo)(target)).Click += new System.Windows.RoutedEventHandler(this.ButtonEditSettings_DefaultButtonClick_cj);
            
            #line default
            #line hidden
            return;
            case 70:
            this.co1cj_code = ((DevExpress.Xpf.Grid.GridColumn)(target));
            return;
            case 71:
            this.colcj_ocode = ((DevExpress.Xpf.Grid.GridColumn)(target));
            return;
            case 72:
            this.colcj_invoice_type = ((DevExpress.Xpf.Grid.GridColumn)(target));
            return;
            case 73:
            this.colcj_comp_sn = ((DevExpress.Xpf.Grid.GridColumn)(target));
            return;
            case 74:
            this.dataview_CjDelivery = ((DevExpress.Xpf.Grid.TableView)(target));
            
            #line 919 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            ((System.Windows.UIElement)(this.dataview_CjDelivery)).PreviewKeyDown += new System.Windows.Input.KeyEventHandler(this.dataview_CjDelivery_PreviewKeyDown);
            
            #line default
            #line hidden
            
            #line 919 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            ((DevExpress.Xpf.Grid.GridViewBase)(this.dataview_CjDelivery)).CellValueChanged += new DevExpress.Xpf.Grid.CellValueChangedEventHandler(this.dataview_CjDelivery_CellValueChanged);
            
            #line default
            #line hidden
            
            #line 919 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            ((System.Windows.UIElement)(this.dataview_CjDelivery)).GotFocus += new System.Windows.RoutedEventHandler(this.dataview_CjDelivery_GotFocus);
            
            #line default
            #line hidden
            
            #line 919 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            ((DevExpress.Xpf.Grid.GridViewBase)(this.dataview_CjDelivery)).ShownEditor += new DevExpress.Xpf.Grid.EditorEventHandler(this.dataview_CjDelivery_ShownEditor);
            
            #line default
            #line hidden
            return;
            case 75:
            this.cmbCjServer = ((MjWpfControls.MjComboBox)(target));
            return;
            case 76:
            this.cmbCjInvoice = ((MjWpfControls.MjComboBox)(target));
            return;
            case 77:
            this.grbCafe24Main = ((System.Windows.Controls.GroupBox)(target));
            return;
            case 78:
            this.btnCafe24KeyDel = ((System.Windows.Controls.Button)(target));
            
            #line 966 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            this.btnCafe24KeyDel.Click += new System.Windows.RoutedEventHandler(this.btnCafe24KeyDel_Click);
            
            #line default
            #line hidden
            return;
            case 79:
            this.dataGrid_Cafe24 = ((MjWpfControls.MjDataGrid)(target));
            return;
            case 80:
            this.col_shop_no = ((DevExpress.Xpf.Grid.GridColumn)(target));
            return;
            case 81:
            this.col_cafe24_name = ((DevExpress.Xpf.Grid.GridColumn)(target));
            return;
            case 82:
            this.col_mall_id = ((DevExpress.Xpf.Grid.GridColumn)(target));
            return;
            case 83:
            this.col_redirect = ((DevExpress.Xpf.Grid.GridColumn)(target));
            return;
            case 84:
            this.col_client_id = ((DevExpress.Xpf.Grid.GridColumn)(target));
            return;
            case 85:
            this.col_secret_key = ((DevExpress.Xpf.Grid.GridColumn)(target));
            return;
            case 86:
            this.col_cafe24_oname = ((DevExpress.Xpf.Grid.GridColumn)(target));
            
            #line 1098 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            this.col_cafe24_oname.Validate += new DevExpress.Xpf.Grid.GridCellValidationEventHandler(this.GridColumnOname_ValidateCafe24);
            
            #line default
            #line hidden
            return;
            case 87:
            
            #line 1147 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            ((DevExpress.Xpf.Editors.ButtonInfo)(target)).Click += new System.Windows.RoutedEventHandler(this.ButtonEditSettings_DefaultButtonClick_o_Cafe24);
            
            #line default
            #line hidden
            return;
            case 88:
            this.col_cafe24_comp_name = ((DevExpress.Xpf.Grid.GridColumn)(target));
            
            #line 1209 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            this.col_cafe24_comp_name.Validate += new DevExpress.Xpf.Grid.GridCellValidationEventHandler(this.GridColumnCname_ValidateCafe24);
            
            #line default
            #line hidden
            return;
            case 89:
            
            #line 1260 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            ((DevExpress.Xpf.Editors.ButtonInfo)(target)).Click += new System.Windows.RoutedEventHandler(this.ButtonEditSettings_Cafe24_DefaultButtonClick);
            
            #line default
            #line hidden
            return;
            case 90:
            this.col_cafe24_sync_type = ((DevExpress.Xpf.Grid.GridColumn)(target));
            return;
            case 91:
            this.cmbCafe24ColSyncType = ((DevExpress.Xpf.Editors.Settings.ComboBoxEditSettings)(target));
            return;
            case 92:
            this.col_cafe24_code = ((DevExpress.Xpf.Grid.GridColumn)(target));
            return;
            case 93:
            this.col_cafe24_ocode = ((DevExpress.Xpf.Grid.GridColumn)(target));
            return;
            case 94:
            this.col_cafe24_ccode = ((DevExpress.Xpf.Grid.GridColumn)(target));
            return;
            case 95:
            this.col_cafe24_code1 = ((DevExpress.Xpf.Grid.GridColumn)(target));
            return;
            case 96:
            this.dataview_Cafe24 = ((DevExpress.Xpf.Grid.TableView)(target));
            
            #line 1292 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            ((System.Windows.UIElement)(this.dataview_Cafe24)).PreviewKeyDown += new System.Windows.Input.KeyEventHandler(this.dataview_Cafe24_PreviewKeyDown);
            
            #line default
            #line hidden
            
            #line 1292 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            ((DevExpress.Xpf.Grid.GridViewBase)(this.dataview_Cafe24)).CellValueChanged += new DevExpress.Xpf.Grid.CellValueChangedEventHandler(this.dataview_Cafe24_CellValueChanged);
            
            #line default
            #line hidden
            
            #line 1292 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            ((System.Windows.UIElement)(this.dataview_Cafe24)).GotFocus += new System.Windows.RoutedEventHandler(this.dataview_Cafe24_GotFocus);
            
            #line default
            #line hidden
            
            #line 1292 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            ((DevExpress.Xpf.Grid.GridViewBase)(this.dataview_Cafe24)).ShownEditor += new DevExpress.Xpf.Grid.EditorEventHandler(this.dataview_Cafe24_ShownEditor);
            
            #line default
            #line hidden
            return;
            case 97:
            this.chkCafe24StockSyncYn = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 98:
            this.grbKdexpDelivery = ((System.Windows.Controls.GroupBox)(target));
            return;
            case 99:
            this.btnKdexpDeliveryKeyDel = ((System.Windows.Controls.Button)(target));
            
            #line 1338 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            this.btnKdexpDeliveryKeyDel.Click += new System.Windows.RoutedEventHandler(this.btnKdexpDeliveryKeyDel_Click);
            
            #line default
            #line hidden
            return;
            case 100:
            this.dataGrid_KdexpDelivery = ((MjWpfControls.MjDataGrid)(target));
            return;
            case 101:
            this.colKdexp_custkey = ((DevExpress.Xpf.Grid.GridColumn)(target));
            return;
            case 102:
            this.colKdexp_oname = ((DevExpress.Xpf.Grid.GridColumn)(target));
            
            #line 1420 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            this.colKdexp_oname.Validate += new DevExpress.Xpf.Grid.GridCellValidationEventHandler(this.GridColumnOname_ValidateKdexp);
            
            #line default
            #line hidden
            return;
            case 103:
            
            #line 1469 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            ((DevExpress.Xpf.Editors.ButtonInfo)(target)).Click += new System.Windows.RoutedEventHandler(this.ButtonEditSettings_DefaultButtonClick_Kdexp);
            
            #line default
            #line hidden
            return;
            case 104:
            this.colKdexp_code = ((DevExpress.Xpf.Grid.GridColumn)(target));
            return;
            case 105:
            this.colKdexp_ocode = ((DevExpress.Xpf.Grid.GridColumn)(target));
            return;
            case 106:
            this.dataview_KdexpDelivery = ((DevExpress.Xpf.Grid.TableView)(target));
            
            #line 1490 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            ((System.Windows.UIElement)(this.dataview_KdexpDelivery)).PreviewKeyDown += new System.Windows.Input.KeyEventHandler(this.dataview_KdexpDelivery_PreviewKeyDown);
            
            #line default
            #line hidden
            
            #line 1490 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            ((DevExpress.Xpf.Grid.GridViewBase)(this.dataview_KdexpDelivery)).CellValueChanged += new DevExpress.Xpf.Grid.CellValueChangedEventHandler(this.dataview_KdexpDelivery_CellValueChanged);
            
            #line default
            #line hidden
            
            #line 1490 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            ((System.Windows.UIElement)(this.dataview_KdexpDelivery)).GotFocus += new System.Windows.RoutedEventHandler(this.dataview_KdexpDelivery_GotFocus);
            
            #line default
            #line hidden
            
            #line 1490 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            ((DevExpress.Xpf.Grid.GridViewBase)(this.dataview_KdexpDelivery)).ShownEditor += new DevExpress.Xpf.Grid.EditorEventHandler(this.dataview_KdexpDelivery_ShownEditor);
            
            #line default
            #line hidden
            return;
            case 107:
            this.cmbKdexpServer = ((MjWpfControls.MjComboBox)(target));
            return;
            case 108:
            this.cmbKdexpVersion = ((MjWpfControls.MjComboBox)(target));
            
            #line 1535 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            ((System.Windows.Controls.Primitives.Selector)(this.cmbKdexpVersion)).SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.cmbKdexpVersion_SelectionChanged);
            
            #line default
            #line hidden
            return;
            case 109:
            this.cmbKdexpWH = ((MjWpfControls.MjComboBox)(target));
            return;
            case 110:
            this.grbObroraDelivery = ((System.Windows.Controls.GroupBox)(target));
            return;
            case 111:
            this.btnObroraDeliveryKeyDel = ((System.Windows.Controls.Button)(target));
            
            #line 1580 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            this.btnObroraDeliveryKeyDel.Click += new System.Windows.RoutedEventHandler(this.btnObroraDeliveryKeyDel_Click);
            
            #line default
            #line hidden
            return;
            case 112:
            this.dataGrid_ObroraDelivery = ((MjWpfControls.MjDataGrid)(target));
            return;
            case 113:
            this.col_obrora_code = ((DevExpress.Xpf.Grid.GridColumn)(target));
            return;
            case 114:
            this.col_obrora_jobcustcd = ((DevExpress.Xpf.Grid.GridColumn)(target));
            return;
            case 115:
            this.col_obrora_api_key = ((DevExpress.Xpf.Grid.GridColumn)(target));
            return;
            case 116:
            this.col_obrora_strinvoice = ((DevExpress.Xpf.Grid.GridColumn)(target));
            return;
            case 117:
            this.col_obrora_endinvoice = ((DevExpress.Xpf.Grid.GridColumn)(target));
            return;
            case 118:
            this.col_obrora_oname = ((DevExpress.Xpf.Grid.GridColumn)(target));
            
            #line 1696 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            this.col_obrora_oname.Validate += new DevExpress.Xpf.Grid.GridCellValidationEventHandler(this.GridColumnOname_ValidateObrora);
            
            #line default
            #line hidden
            return;
            case 119:
            
            #line 1745 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            ((DevExpress.Xpf.Editors.ButtonInfo)(target)).Click += new System.Windows.RoutedEventHandler(this.ButtonEditSettings_DefaultButtonClick_Obrora);
            
            #line default
            #line hidden
            return;
            case 120:
            this.co1_obrora_code = ((DevExpress.Xpf.Grid.GridColumn)(target));
            return;
            case 121:
            this.col_obrora_ocode = ((DevExpress.Xpf.Grid.GridColumn)(target));
            return;
            case 122:
            this.dataview_ObroraDelivery = ((DevExpress.Xpf.Grid.TableView)(target));
            
            #line 1763 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            ((System.Windows.UIElement)(this.dataview_ObroraDelivery)).PreviewKeyDown += new System.Windows.Input.KeyEventHandler(this.dataview_ObroraDelivery_PreviewKeyDown);
            
            #line default
            #line hidden
            
            #line 1763 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            ((DevExpress.Xpf.Grid.GridViewBase)(this.dataview_ObroraDelivery)).CellValueChanged += new DevExpress.Xpf.Grid.CellValueChangedEventHandler(this.dataview_ObroraDelivery_CellValueChanged);
            
            #line default
            #line hidden
            
            #line 1763 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            ((System.Windows.UIElement)(this.dataview_ObroraDelivery)).GotFocus += new System.Windows.RoutedEventHandler(this.dataview_ObroraDelivery_GotFocus);
            
            #line default
            #line hidden
            
            #line 1763 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            ((DevExpress.Xpf.Grid.GridViewBase)(this.dataview_ObroraDelivery)).ShownEditor += new DevExpress.Xpf.Grid.EditorEventHandler(this.dataview_ObroraDelivery_ShownEditor);
            
            #line default
            #line hidden
            return;
            case 123:
            this.cmbObroraServer = ((MjWpfControls.MjComboBox)(target));
            return;
            case 124:
            this.grbHanjinDelivery = ((System.Windows.Controls.GroupBox)(target));
            return;
            case 125:
            this.btnHanjinDeliveryKeyDel = ((System.Windows.Controls.Button)(target));
            
            #line 1815 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            this.btnHanjinDeliveryKeyDel.Click += new System.Windows.RoutedEventHandler(this.btnHanjinDeliveryKeyDel_Click);
            
            #line default
            #line hidden
            return;
            case 126:
            this.dataGrid_HanjinDelivery = ((MjWpfControls.MjDataGrid)(target));
            return;
            case 127:
            this.col_hanjin_code = ((DevExpress.Xpf.Grid.GridColumn)(target));
            return;
            case 128:
            this.col_hanjin_client_id = ((DevExpress.Xpf.Grid.GridColumn)(target));
            return;
            case 129:
            this.col_hanjin_api_key = ((DevExpress.Xpf.Grid.GridColumn)(target));
            return;
            case 130:
            this.col_hanjin_secret_key = ((DevExpress.Xpf.Grid.GridColumn)(target));
            return;
            case 131:
            this.col_hanjin_contract_no = ((DevExpress.Xpf.Grid.GridColumn)(target));
            return;
            case 132:
            this.col_hanjin_start_no = ((DevExpress.Xpf.Grid.GridColumn)(target));
            return;
            case 133:
            this.col_hanjin_end_no = ((DevExpress.Xpf.Grid.GridColumn)(target));
            return;
            case 134:
            this.col_hanjin_oname = ((DevExpress.Xpf.Grid.GridColumn)(target));
            
            #line 1937 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            this.col_hanjin_oname.Validate += new DevExpress.Xpf.Grid.GridCellValidationEventHandler(this.GridColumnOname_ValidateHanjin);
            
            #line default
            #line hidden
            return;
            case 135:
            
            #line 1986 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            ((DevExpress.Xpf.Editors.ButtonInfo)(target)).Click += new System.Windows.RoutedEventHandler(this.ButtonEditSettings_DefaultButtonClick_Hanjin);
            
            #line default
            #line hidden
            return;
            case 136:
            this.co1_hanjin_code = ((DevExpress.Xpf.Grid.GridColumn)(target));
            return;
            case 137:
            this.col_hanjin_ocode = ((DevExpress.Xpf.Grid.GridColumn)(target));
            return;
            case 138:
            this.dataview_HanjinDelivery = ((DevExpress.Xpf.Grid.TableView)(target));
            
            #line 2007 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            ((System.Windows.UIElement)(this.dataview_HanjinDelivery)).PreviewKeyDown += new System.Windows.Input.KeyEventHandler(this.dataview_HanjinDelivery_PreviewKeyDown);
            
            #line default
            #line hidden
            
            #line 2007 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            ((DevExpress.Xpf.Grid.GridViewBase)(this.dataview_HanjinDelivery)).CellValueChanged += new DevExpress.Xpf.Grid.CellValueChangedEventHandler(this.dataview_HanjinDelivery_CellValueChanged);
            
            #line default
            #line hidden
            
            #line 2007 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            ((System.Windows.UIElement)(this.dataview_HanjinDelivery)).GotFocus += new System.Windows.RoutedEventHandler(this.dataview_HanjinDelivery_GotFocus);
            
            #line default
            #line hidden
            
            #line 2007 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            ((DevExpress.Xpf.Grid.GridViewBase)(this.dataview_HanjinDelivery)).ShownEditor += new DevExpress.Xpf.Grid.EditorEventHandler(this.dataview_HanjinDelivery_ShownEditor);
            
            #line default
            #line hidden
            return;
            case 139:
            this.cmbHanjinServer = ((MjWpfControls.MjComboBox)(target));
            return;
            case 140:
            this.grbModuSignMain = ((System.Windows.Controls.GroupBox)(target));
            return;
            case 141:
            this.btnModuSignKeyDel = ((System.Windows.Controls.Button)(target));
            
            #line 2052 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            this.btnModuSignKeyDel.Click += new System.Windows.RoutedEventHandler(this.btnModuSignKeyDel_Click);
            
            #line default
            #line hidden
            return;
            case 142:
            this.dataGrid_ModuSign = ((MjWpfControls.MjDataGrid)(target));
            return;
            case 143:
            this.col_sign_login_email = ((DevExpress.Xpf.Grid.GridColumn)(target));
            return;
            case 144:
            this.col_sign_api_key = ((DevExpress.Xpf.Grid.GridColumn)(target));
            return;
            case 145:
            this.col_sign_oname = ((DevExpress.Xpf.Grid.GridColumn)(target));
            
            #line 2158 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            this.col_sign_oname.Validate += new DevExpress.Xpf.Grid.GridCellValidationEventHandler(this.GridColumnOname_ValidateModuSign);
            
            #line default
            #line hidden
            return;
            case 146:
            
            #line 2207 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            ((DevExpress.Xpf.Editors.ButtonInfo)(target)).Click += new System.Windows.RoutedEventHandler(this.ButtonEditSettings_DefaultButtonClick_o_ModuSign);
            
            #line default
            #line hidden
            return;
            case 147:
            this.col_sign_code = ((DevExpress.Xpf.Grid.GridColumn)(target));
            return;
            case 148:
            this.col_sign_ocode = ((DevExpress.Xpf.Grid.GridColumn)(target));
            return;
            case 149:
            this.dataview_ModuSign = ((DevExpress.Xpf.Grid.TableView)(target));
            
            #line 2228 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            ((System.Windows.UIElement)(this.dataview_ModuSign)).PreviewKeyDown += new System.Windows.Input.KeyEventHandler(this.dataview_ModuSign_PreviewKeyDown);
            
            #line default
            #line hidden
            
            #line 2228 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            ((DevExpress.Xpf.Grid.GridViewBase)(this.dataview_ModuSign)).CellValueChanged += new DevExpress.Xpf.Grid.CellValueChangedEventHandler(this.dataview_ModuSign_CellValueChanged);
            
            #line default
            #line hidden
            
            #line 2228 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            ((System.Windows.UIElement)(this.dataview_ModuSign)).GotFocus += new System.Windows.RoutedEventHandler(this.dataview_ModuSign_GotFocus);
            
            #line default
            #line hidden
            
            #line 2228 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            ((DevExpress.Xpf.Grid.GridViewBase)(this.dataview_ModuSign)).ShownEditor += new DevExpress.Xpf.Grid.EditorEventHandler(this.dataview_ModuSign_ShownEditor);
            
            #line default
            #line hidden
            return;
            case 150:
            this.gbKookminBank = ((System.Windows.Controls.GroupBox)(target));
            return;
            case 151:
            this.btnKbBaroErpKeyDel = ((System.Windows.Controls.Button)(target));
            
            #line 2274 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            this.btnKbBaroErpKeyDel.Click += new System.Windows.RoutedEventHandler(this.btnKbBaroErpKeyDel_Click);
            
            #line default
            #line hidden
            return;
            case 152:
            this.dataGrid_KbBaroErp = ((MjWpfControls.MjDataGrid)(target));
            return;
            case 153:
            this.col_kb_office_key_code = ((DevExpress.Xpf.Grid.GridColumn)(target));
            return;
            case 154:
            this.col_kb_office_key_login_id = ((DevExpress.Xpf.Grid.GridColumn)(target));
            return;
            case 155:
            this.col_kb_office_key_login_pwd = ((DevExpress.Xpf.Grid.GridColumn)(target));
            return;
            case 156:
            this.col_kb_office_key_oname = ((DevExpress.Xpf.Grid.GridColumn)(target));
            
            #line 2381 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            this.col_kb_office_key_oname.Validate += new DevExpress.Xpf.Grid.GridCellValidationEventHandler(this.GridColumnOname_ValidateKbBaroErp);
            
            #line default
            #line hidden
            return;
            case 157:
            
            #line 2430 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            ((DevExpress.Xpf.Editors.ButtonInfo)(target)).Click += new System.Windows.RoutedEventHandler(this.ButtonEditSettings_DefaultButtonClick_KbBaroErp);
            
            #line default
            #line hidden
            return;
            case 158:
            this.col_kb_office_key_ocode = ((DevExpress.Xpf.Grid.GridColumn)(target));
            return;
            case 159:
            this.dataview_KbBaroErp = ((DevExpress.Xpf.Grid.TableView)(target));
            
            #line 2451 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            ((System.Windows.UIElement)(this.dataview_KbBaroErp)).PreviewKeyDown += new System.Windows.Input.KeyEventHandler(this.dataview_KbBaroErp_PreviewKeyDown);
            
            #line default
            #line hidden
            
            #line 2451 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            ((DevExpress.Xpf.Grid.GridViewBase)(this.dataview_KbBaroErp)).CellValueChanged += new DevExpress.Xpf.Grid.CellValueChangedEventHandler(this.dataview_KbBaroErp_CellValueChanged);
            
            #line default
            #line hidden
            
            #line 2451 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            ((System.Windows.UIElement)(this.dataview_KbBaroErp)).GotFocus += new System.Windows.RoutedEventHandler(this.dataview_KbBaroErp_GotFocus);
            
            #line default
            #line hidden
            
            #line 2451 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            ((DevExpress.Xpf.Grid.GridViewBase)(this.dataview_KbBaroErp)).ShownEditor += new DevExpress.Xpf.Grid.EditorEventHandler(this.dataview_KbBaroErp_ShownEditor);
            
            #line default
            #line hidden
            return;
            case 160:
            this.btnKbConn = ((System.Windows.Controls.Button)(target));
            
            #line 2493 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            this.btnKbConn.Click += new System.Windows.RoutedEventHandler(this.btnKbConn_Click);
            
            #line default
            #line hidden
            return;
            case 161:
            this.btnKbSelectExe = ((System.Windows.Controls.Button)(target));
            
            #line 2499 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            this.btnKbSelectExe.Click += new System.Windows.RoutedEventHandler(this.btnKbSelectExe_Click);
            
            #line default
            #line hidden
            return;
            case 162:
            this.txtKbExePath = ((System.Windows.Controls.TextBox)(target));
            return;
            case 163:
            this.grbChatAccountMain = ((System.Windows.Controls.GroupBox)(target));
            return;
            case 164:
            this.btnChatAccountHelp = ((System.Windows.Controls.Button)(target));
            
            #line 2514 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            this.btnChatAccountHelp.Click += new System.Windows.RoutedEventHandler(this.btnChatAccountHelp_Click);
            
            #line default
            #line hidden
            return;
            case 165:
            this.btnChatAccountKeyDel = ((System.Windows.Controls.Button)(target));
            
            #line 2521 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            this.btnChatAccountKeyDel.Click += new System.Windows.RoutedEventHandler(this.btnChatAccountKeyDel_Click);
            
            #line default
            #line hidden
            return;
            case 166:
            this.dataGrid_ChatAccount = ((MjWpfControls.MjDataGrid)(target));
            return;
            case 167:
            this.col_chat_platform = ((DevExpress.Xpf.Grid.GridColumn)(target));
            return;
            case 168:
            this.cmbColChatPlatform = ((DevExpress.Xpf.Editors.Settings.ComboBoxEditSettings)(target));
            return;
            case 169:
            this.col_chat_channel_name = ((DevExpress.Xpf.Grid.GridColumn)(target));
            return;
            case 170:
            this.col_chat_hook_key = ((DevExpress.Xpf.Grid.GridColumn)(target));
            return;
            case 171:
            this.col_chat_channel_id = ((DevExpress.Xpf.Grid.GridColumn)(target));
            return;
            case 172:
            this.col_chat_access_key = ((DevExpress.Xpf.Grid.GridColumn)(target));
            return;
            case 173:
            this.col_chat_access_secret = ((DevExpress.Xpf.Grid.GridColumn)(target));
            return;
            case 174:
            this.col_chat_jwt_token = ((DevExpress.Xpf.Grid.GridColumn)(target));
            return;
            case 175:
            this.col_chat_channel_secret = ((DevExpress.Xpf.Grid.GridColumn)(target));
            return;
            case 176:
            this.col_chat_idle_min = ((DevExpress.Xpf.Grid.GridColumn)(target));
            return;
            case 177:
            this.col_chat_max_min = ((DevExpress.Xpf.Grid.GridColumn)(target));
            return;
            case 178:
            this.col_chat_auto_reg = ((DevExpress.Xpf.Grid.GridColumn)(target));
            return;
            case 179:
            this.col_chat_use_yn = ((DevExpress.Xpf.Grid.GridColumn)(target));
            return;
            case 180:
            this.col_chat_oname = ((DevExpress.Xpf.Grid.GridColumn)(target));
            
            #line 2814 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            this.col_chat_oname.Validate += new DevExpress.Xpf.Grid.GridCellValidationEventHandler(this.GridColumnOname_ValidateChatAccount);
            
            #line default
            #line hidden
            return;
            case 181:
            this.col_chat_midx = ((DevExpress.Xpf.Grid.GridColumn)(target));
            return;
            case 182:
            this.col_chat_ocode = ((DevExpress.Xpf.Grid.GridColumn)(target));
            return;
            case 183:
            this.dataview_ChatAccount = ((DevExpress.Xpf.Grid.TableView)(target));
            
            #line 2885 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            ((System.Windows.UIElement)(this.dataview_ChatAccount)).PreviewKeyDown += new System.Windows.Input.KeyEventHandler(this.dataview_ChatAccount_PreviewKeyDown);
            
            #line default
            #line hidden
            
            #line 2885 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            ((DevExpress.Xpf.Grid.GridViewBase)(this.dataview_ChatAccount)).CellValueChanged += new DevExpress.Xpf.Grid.CellValueChangedEventHandler(this.dataview_ChatAccount_CellValueChanged);
            
            #line default
            #line hidden
            
            #line 2885 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            ((System.Windows.UIElement)(this.dataview_ChatAccount)).GotFocus += new System.Windows.RoutedEventHandler(this.dataview_ChatAccount_GotFocus);
            
            #line default
            #line hidden
            
            #line 2885 "..\..\..\..\UserControls\Preferences\[18_DB]PrefPanel.xaml"
            ((DevExpress.Xpf.Grid.GridViewBase)(this.dataview_ChatAccount)).ShownEditor += new DevExpress.Xpf.Grid.EditorEventHandler(this.dataview_ChatAccount_ShownEditor);
            
            #line default
            #line hidden
            return;
            case 184:
            this.spDataRepairOff = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 185:
            this.chkDataRepairOff = ((System.Windows.Controls.CheckBox)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

using System.Windows;
using System.Windows.Controls;
using MjLib;
using MjLib.DB;
using System.Speech.Synthesis;
using NAudio.Wave;
using DevExpress.Xpf.Grid;
using System.Diagnostics;
using System.Security.Principal;
using System.Reflection.Emit;

using MjWpfForms;
using MjWpfControls;

using System.Security.Cryptography;
using System.Net.Http;

namespace J3Main {
    /// <summary>
    /// SaleTaxManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SaleTaxManageUC : MdiChildCommon, System.Windows.Markup.IComponentConnector {
        public enum PublishMode { PUBLISH, CANCEL, SETUP, SEND_EMAIL }

        /// <summary>SaleTaxPrintWindow.M_iResult: 1 국세청발행, 2 양식인쇄, 3 전자세금계산서, 5 발행번호 해제 (as SaleTaxManageUC reads them).</summary>
        public enum PrintingMode { NONE = 0, ONLY_TRANSMIT = 1, PAPER_PRINT = 2, EMAIL_TRANSMIT = 3, DELETE_DB = 5 }

        private class RowKey {
            public object Mkey { get; set; }
        }

        private sealed class IssueTargetBatch {
            public string Where;
        }

        public class GroupItem {
            public string sPrnsn { get; set; }
            public string sEtaxSrvcNo { get; set; }
            public GroupItem(string _prnsn, string _etaxSrvcNo) {
                sPrnsn = _prnsn;
                sEtaxSrvcNo = _etaxSrvcNo;
            }
        }

        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0"), DebuggerNonUserCode, System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId) {
            case 1:
                this.backPanel = (DockPanel)target;
                break;
            case 2:
                this.btnQuery = (Button)target;
                this.btnQuery.Click += new RoutedEventHandler(this.btnQuery_Click);
                break;
            case 3:
                this.btnClose = (Button)target;
                this.btnClose.Click += new RoutedEventHandler(this.btnClose_Click);
                break;
            case 4:
                this.btnPrint = (Button)target;
                this.btnPrint.Click += new RoutedEventHandler(this.btnPrint_Click);
                break;
            case 5:
                this.btnSetupPrint = (Button)target;
                this.btnSetupPrint.Click += new RoutedEventHandler(this.btnSetupPrint_Click);
                break;
            case 6:
                this.btnOption = (Button)target;
                this.btnOption.Click += new RoutedEventHandler(this.btnOption_Click);
                break;
            case 7:
                this.btnDel = (Button)target;
                this.btnDel.Click += new RoutedEventHandler(this.btnDel_Click);
                break;
            case 8:
                this.btnSendEmail = (Button)target;
                this.btnSendEmail.Click += new RoutedEventHandler(this.btnSendEmail_Click);
                break;
            case 9:
                this.btnExcel = (Button)target;
                this.btnExcel.Click += new RoutedEventHandler(this.btnExcel_Click);
                break;
            case 10:
                this.btnETaxManage_Nts = (Button)target;
                this.btnETaxManage_Nts.Click += new RoutedEventHandler(this.btnETaxManage_Nts_Click);
                break;
            case 11:
                this.btnETaxManage_Email = (Button)target;
                this.btnETaxManage_Email.Click += new RoutedEventHandler(this.btnETaxManage_Email_Click);
                break;
            case 12:
                this.btnDupCheck = (Button)target;
                this.btnDupCheck.Click += new RoutedEventHandler(this.btnDupCheck_Click);
                break;
            case 13:
                this.rdoRePrn_Stand = (RadioButton)target;
                this.rdoRePrn_Stand.Click += new RoutedEventHandler(this.rdoRePrn_Stand_Click);
                break;
            case 14:
                this.rdoRePrn_Take = (RadioButton)target;
                this.rdoRePrn_Take.Click += new RoutedEventHandler(this.rdoRePrn_Take_Click);
                break;
            case 15:
                this.rdoBill_General = (RadioButton)target;
                this.rdoBill_General.Click += new RoutedEventHandler(this.rdoBill_General_Click);
                break;
            case 16:
                this.rdoBill_Random = (RadioButton)target;
                this.rdoBill_Random.Click += new RoutedEventHandler(this.rdoBill_Random_Click);
                break;
            case 17:
                this.cmbOffice = (MjComboBox)target;
                this.cmbOffice.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.cmbOffice_SelectionChanged);
                break;
            case 18:
                this.dtpDate = (MjDateTerm)target;
                break;
            case 19:
                this.rdoVat_Total = (RadioButton)target; // 합산과세
                this.rdoVat_Total.Click += new RoutedEventHandler(this.rdoVat_Total_Click);
                break;
            case 20:
                this.rdoVat_Tax = (RadioButton)target; // 일반과세
                this.rdoVat_Tax.Click += new RoutedEventHandler(this.rdoVat_Tax_Click);
                break;
            case 21:
                this.rdoVat_Free = (RadioButton)target; // 면세
                this.rdoVat_Free.Click += new RoutedEventHandler(this.rdoVat_Free_Click);
                break;
            case 22:
                this.rdoVat_Zero = (RadioButton)target; // 영세
                this.rdoVat_Zero.Click += new RoutedEventHandler(this.rdoVat_Zero_Click);
                break;
            case 23:
                this.dcp_sn = (DockPanel)target; // 일련번호
                break;
            case 24:
                this.txtTaxSn = (MjTextBox)target;
                break;
            case 25:
                this.txtBookNo = (MjTextBox)target;
                break;
            case 26:
                this.txtIsueNo = (MjTextBox)target;
                break;
            case 27:
                this.chkAutoSn = (CheckBox)target;
                this.chkAutoSn.Click += new RoutedEventHandler(this.chkAutoSn_Click);
                break;
            case 28:
                this.expander1 = (Expander)target;
                this.expander1.Collapsed += new RoutedEventHandler(this.expander1_Collapsed);
                this.expander1.Expanded += new RoutedEventHandler(this.expander1_Expanded);
                break;
            case 29:
                this.fbCustomers = (J3Main.UserControls.FindBox)target;
                break;
            case 30:
                this.fbProject = (J3Main.UserControls.FindBox)target;
                break;
            case 31:
                this.chkProject = (CheckBox)target;
                this.chkProject.Click += new RoutedEventHandler(this.chkProject_Click);
                break;
            case 32:
                this.cmbGroup1 = (MjComboBox)target;
                this.cmbGroup1.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.cmbGroup1_SelectionChanged);
                break;
            case 33:
                this.cmbGroup2 = (MjComboBox)target;
                this.cmbGroup2.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.cmbGroup2_SelectionChanged);
                break;
            case 34:
                this.cmbGroup3 = (MjComboBox)target;
                this.cmbGroup3.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.cmbGroup3_SelectionChanged);
                break;
            case 35:
                this.CmbUserType = (MjComboBox)target;
                this.CmbUserType.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.CmbUserType_SelectionChanged);
                break;
            case 36:
                this.fbEmployees = (J3Main.UserControls.FindBox)target;
                break;
            case 37:
                this.cmbCashType = (ComboBox)target;
                break;
            case 38:
                this.cmb0Skip = (MjComboBox)target;
                this.cmb0Skip.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.cmb0Skip_SelectionChanged);
                break;
            case 39: 
                this.rdoPrnType_Sum = (RadioButton)target;
                this.rdoPrnType_Sum.Click += new RoutedEventHandler(this.rdoPrnType_Sum_Click);
                break;
            case 40:
                this.rdoPrnType_Detail = (RadioButton)target; // 상세
                this.rdoPrnType_Detail.Click += new RoutedEventHandler(this.rdoPrnType_Detail_Click);
                break;
            case 41:
                this.rdoPrnType_Product = (RadioButton)target; // 품목
                this.rdoPrnType_Product.Click += new RoutedEventHandler(this.rdoPrnType_Product_Click);
                break;
            case 42:
                this.rdoPrnType_Dealnum = (RadioButton)target; // 게시물
                this.rdoPrnType_Dealnum.Click += new RoutedEventHandler(this.rdoPrnType_Dealnum_Click);
                break;
            case 43:
                this.cmbCardType = (MjComboBox)target;
                this.cmbCardType.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.cmbCardType_SelectionChanged);
                break;
            case 44:
                this.cmbPublishType = (MjComboBox)target;
                this.cmbPublishType.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.cmbPublishType_SelectionChanged);
                break;
            case 45:
                this.dck_Acnt_Stand = (DockPanel)target;
                break;
            case 46:
                this.cmbAcntType_Stand = (MjComboBox)target;
                this.cmbAcntType_Stand.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.cmbAcntType_Stand_SelectionChanged);
                break;
            case 47:
                this.dck_Acnt_Take = (DockPanel)target;
                break;
            case 48:
                this.cmbAcntType_Take = (MjComboBox)target;
                this.cmbAcntType_Take.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.cmbAcntType_Take_SelectionChanged);
                break;
            case 49:
                this.dck_SOrder = (DockPanel)target;
                break;
            case 50:
                this.cmbOrderType = (MjComboBox)target;
                this.cmbOrderType.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.cmbOrderType_SelectionChanged);
                break;
            case 51:
                this.cmbOrderIng = (MjComboBox)target;
                this.cmbOrderIng.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.cmbOrderIng_SelectionChanged);
                break;
            case 52:
                this.dck_POrder = (DockPanel)target;
                break;
            case 53:
                this.cmbOrderType_p = (MjComboBox)target;
                this.cmbOrderType_p.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.cmbOrderType_p_SelectionChanged);
                break;
            case 54:
                this.cmbOrderIng_p = (MjComboBox)target;
                this.cmbOrderIng_p.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.cmbOrderIng_p_SelectionChanged);
                break;
            case 55:
                this.dck_Taxptype_Stand = (DockPanel)target;
                break;
            case 56:
                this.cmbTaxptype_Stand = (DevExpress.Xpf.Editors.ComboBoxEdit)target;
                break;
            case 57:
                this.dck_Taxptype_Take = (DockPanel)target;
                break;
            case 58:
                this.cmbTaxptype_Take = (DevExpress.Xpf.Editors.ComboBoxEdit)target;
                break;
            case 59:
                this.dck_HideData = (DockPanel)target;
                break;
            case 60:
                this.cmbHideData = (MjComboBox)target;
                this.cmbHideData.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.cmbHideData_SelectionChanged);
                break;
            case 61:
                this.chkHideGroup = (CheckBox)target;
                this.chkHideGroup.Click += new RoutedEventHandler(this.chkHideGroup_Click);
                break;
            case 62:
                this.DpShopInputType = (DockPanel)target;
                break;
            case 63:
                this.cmbInputTypeShop = (MjComboBox)target;
                this.cmbInputTypeShop.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.cmbInputTypeShop_SelectionChanged);
                break;
            case 64:
                this.btnShopInputTypeHelp = (Button)target;
                this.btnShopInputTypeHelp.Click += new RoutedEventHandler(this.btnShopInputTypeHelp_Click);
                break;
            case 65:
                this.rdf_1 = (RowDefinition)target;
                break;
            case 66:
                this.rdf_2 = (RowDefinition)target;
                break;
            case 67:
                this.dataGrid1 = (MjDataGrid)target;
                break;
            case 68:
                this.code1 = (GridColumn)target; // 구매자_상호_1
                break;
            case 69:
                this.col_code2 = (GridColumn)target; // 구매자_상호_2
                break;
            case 70:
                this.comp_sn = (GridColumn)target; // 회원번호
                break;
            case 71:
                this.comp_name = (GridColumn)target;
                break;
            case 72:
                this.comp_alias = (GridColumn)target;
                break;
            case 73:
                this.ceo_name = (GridColumn)target;
                break;
            case 74:
                this.tax_charge_email = (GridColumn)target; // 담당자_email
                break;
            case 75:
                this.email = (GridColumn)target;
                break;
            case 76:
                this.addr = (GridColumn)target;
                break;
            case 77:
                this.zipcode = (GridColumn)target; // 우편번호
                break;
            case 78:
                this.biz_status = (GridColumn)target; // 업태
                break;
            case 79:
                this.biz_item = (GridColumn)target; // 종목
                break;
            case 80:
                this.prndate = (GridColumn)target;
                break;
            case 81:
                this.prnsn = (GridColumn)target;
                break;
            case 82:
                this.dealdate = (GridColumn)target; // 거래일자
                break;
            case 83:
                this.pname = (GridColumn)target; // 품목명
                break;
            case 84:
                this.pname_trans = (GridColumn)target; // 품목명_영문
                break;
            case 85:
                this.pnorm = (GridColumn)target; // 규격
                break;
            case 86:
                this.unit = (GridColumn)target; // 단위
                break;
            case 87:
                this.qty = (GridColumn)target; // 수량
                break;
            case 88:
                this.price = (GridColumn)target; // 단가
                break;
            case 89:
                this.sup_amt = (GridColumn)target; // 공급가액
                break;
            case 90:
                this.vat = (GridColumn)target; // 부가세
                break;
            case 91:
                this.dc = (GridColumn)target;
                break;
            case 92:
                this.tot_amt = (GridColumn)target;
                break;
            case 93:
                this.cashtype = (GridColumn)target;
                break;
            case 94:
                this.publishtype = (GridColumn)target;
                break;
            case 95:
                this.remarks = (GridColumn)target; // 비고
                break;
            case 96:
                this.remarks_det = (GridColumn)target; // 비고
                break;
            case 97:
                this.etax_srvc_no = (GridColumn)target;
                break;
            case 98:
                this.etax_appv_no = (GridColumn)target;
                break;
            case 99:
                this.midx = (GridColumn)target;
                break;
            case 100:
                this.seq = (GridColumn)target;
                break;
            case 101:
                this.code = (GridColumn)target; // 구매자_코드
                break;
            case 102:
                this.pcode = (GridColumn)target; // 품목명_코드
                break;
            case 103:
                this.charge_code = (GridColumn)target; // 담당자_코드
                break;
            case 104:
                this.data_created = (GridColumn)target;
                break;
            case 105:
                this.data_creator = (GridColumn)target;
                break;
            case 106:
                this.cmbColDataCreator = (DevExpress.Xpf.Editors.Settings.ComboBoxEditSettings)target;
                break;
            case 107:
                this.data_updated = (GridColumn)target;
                break;
            case 108:
                this.data_updater = (GridColumn)target;
                break;
            case 109:
                this.cmbColDataUpdater = (DevExpress.Xpf.Editors.Settings.ComboBoxEditSettings)target;
                break;
            case 110:
                this.dealym = (GridColumn)target;
                break;
            case 111:
                this.prnsnview = (GridColumn)target;
                break;
            case 112:
                this.taxptypenm = (GridColumn)target;
                break;
            case 113:
                this.vattype = (GridColumn)target;
                break;
            case 114:
                this.col_charge_name = (GridColumn)target;
                break;
            case 115:
                this.col_dupcheck = (GridColumn)target;
                break;
            case 116:
                this.dataview = (TableView)target;
                break;
            case 117:
                this.searchLimitBox = (J3Main.UserControls.SearchLimitBox)target;
                break;
            case 118:
                this.rdoGrid_Sum = (RadioButton)target; // 합계
                this.rdoGrid_Sum.Click += new RoutedEventHandler(this.rdoGrid_Sum_Click);
                break;
            case 119:
                this.rdoGrid_Detail = (RadioButton)target; // 상세
                this.rdoGrid_Detail.Click += new RoutedEventHandler(this.rdoGrid_Detail_Click);
                break;
            case 120:
                this.rdoGrid_Product = (RadioButton)target; // 품목
                this.rdoGrid_Product.Click += new RoutedEventHandler(this.rdoGrid_Product_Click);
                break;
            case 121:
                this.rdoGrid_Dealnum = (RadioButton)target; 
                this.rdoGrid_Dealnum.Click += new RoutedEventHandler(this.rdoGrid_Dealnum_Click);
                break;
            case 122:
                this.rdoGrid_DealnumSum = (RadioButton)target;
                this.rdoGrid_DealnumSum.Click += new RoutedEventHandler(this.rdoPrnType_Dealnum_Click);
				break;
			case 123:
                this.rdoVatType_Empty = (RadioButton)target;
                this.rdoVatType_Empty.Click += new RoutedEventHandler(this.rdoVatType_Empty_Click);
                break;
			case 124:
                this.rdoVatType_In = (RadioButton)target;
                this.rdoVatType_In.Click += new RoutedEventHandler(this.rdoVatType_In_Click);
                break;
			case 125:
                this.rdoVatType_Out = (RadioButton)target;
                this.rdoVatType_Out.Click += new RoutedEventHandler(this.rdoVatType_Out_Click);
                break;
            case 126:
                this.chkCardExcept = (CheckBox)target;
                this.chkCardExcept.Click += new RoutedEventHandler(this.chkCardExcept_Click);
                break;
            case 127:
                this.dplCardView = (DockPanel)target;
                break;
            case 128:
                this.cmbCardView = (MjComboBox)target;
                this.cmbCardView.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.cmbCardView_SelectionChanged);
                break;
            case 129:
                this.btnCardView = (Button)target;
                this.btnCardView.Click += new RoutedEventHandler(this.btnCardView_Click);
                break;
            case 130:
                this.dplCashView = (DockPanel)target;
                break;
            case 131:
                this.cmbCashView = (MjComboBox)target;
                this.cmbCashView.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.cmbCashView_SelectionChanged);
                break;
            case 132:
                this.btnCashView = (Button)target;
                this.btnCashView.Click += new RoutedEventHandler(this.btnCashView_Click);
                break;
            case 133:
                this.grAmtExcept = (System.Windows.Controls.Grid)target;
                break;
            case 134:
                this.chkCardAmtExcept = (CheckBox)target;
                this.chkCardAmtExcept.Click += new RoutedEventHandler(this.chkCardAmtExcept_Click);
                break;
            case 135:
                this.chkCashAmtExcept = (CheckBox)target;
                this.chkCashAmtExcept.Click += new RoutedEventHandler(this.chkCashAmtExcept_Click);
                break;
            case 136:
                this.chkNoCompNo = (CheckBox)target;
                this.chkNoCompNo.Click += new RoutedEventHandler(this.chkNoCompNo_Click);
                break;
            case 137:
                this.chkQtyprice = (CheckBox)target;
                this.chkQtyprice.Click += new RoutedEventHandler(this.chkQtyprice_Click);
                break;
            case 138:
                this.chkNoTaxChangeYn = (CheckBox)target;
                this.chkNoTaxChangeYn.Click += new RoutedEventHandler(this.chkNoTaxChangeYn_Click);
                break;
            case 139:
                this.chkZeroTaxChangeYn = (CheckBox)target;
                this.chkZeroTaxChangeYn.Click += new RoutedEventHandler(this.chkZeroTaxChangeYn_Click);
                break;
            case 140:
                this.chkViewR = (System.Windows.Controls.CheckBox)target;
                this.chkViewR.Click += new RoutedEventHandler(this.chkViewR_Click);
                break;
            case 141:
                this.btnSelectChangeName = (Button)target;
                break;
            case 142:
                this.dpSelectAllReceive = (DockPanel)target;
                break;
            case 143:
                this.btnSelectAllReceive = (Button)target;
                this.btnSelectAllReceive.Click += new RoutedEventHandler(this.btnSelectAllReceive_Click);
                break;
            case 144:
                this.dataGrid1_Select = (MjDataGrid)target;
                this.dataGrid1_Select.CurrentColumnChanged += new CurrentColumnChangedEventHandler(this.dataGrid1_Select_CurrentColumnChanged);
                this.dataGrid1_Select.SelectionChanged += new GridSelectionChangedEventHandler(this.dataGrid1_Select_SelectionChanged);
                break;
            case 145:
                this.code1_select = (GridColumn)target; // 구매자_상호_1
                break;
            case 146:
                this.code2_select = (GridColumn)target; // 구매자_상호_2
                break;
            case 147:
                this.comp_sn_select = (GridColumn)target; // 회원번호
                break;
            case 148:
                this.comp_name_select = (GridColumn)target;
                break;
            case 149:
                this.comp_alias_select = (GridColumn)target;
                break;
            case 150:
                this.ceo_name_select = (GridColumn)target;
                break;
            case 151:
                this.email_select = (GridColumn)target;
                break;
            case 152:
                this.tax_charge_email_select = (GridColumn)target; // 담당자_email
                break;
            case 153:
                this.addr_select = (GridColumn)target;
                break;
            case 154:
                this.zipcode_select = (GridColumn)target; // 우편번호
                break;
            case 155:
                this.biz_status_select = (GridColumn)target; // 업태
                break;
            case 156:
                this.biz_item_select = (GridColumn)target; // 종목
                break;
            case 157:
                this.dealdate_select = (GridColumn)target; // 거래일자
                break;
            case 158:
                this.tax_name_select = (GridColumn)target;
                break;
            case 159:
                this.pname_select = (GridColumn)target; // 품목명
                break;
            case 160:
                this.pnorm_select = (GridColumn)target; // 규격
                break;
            case 161:
                this.unit_select = (GridColumn)target; // 단위
                break;
            case 162:
                this.qty_select = (GridColumn)target; // 수량
                break;
            case 163:
                this.price_select = (GridColumn)target; // 단가
                break;
            case 164:
                this.sup_amt_select = (GridColumn)target; // 공급가액
                break;
            case 165:
                this.vat_select = (GridColumn)target; // 부가세
                break;
            case 166:
                this.tot_amt_select = (GridColumn)target;
                break;
            case 167:
                this.tot_remarks = (GridColumn)target; // 비고
                break;
            case 168:
                this.tot_remarks_det = (GridColumn)target; // 비고
                break;
            case 169:
                this.code_select = (GridColumn)target; // 구매자_코드
                break;
            case 170:
                this.midx_select = (GridColumn)target;
                break;
            case 171:
                this.seq_select = (GridColumn)target;
                break;
            case 172:
                this.ocode_select = (GridColumn)target;
                break;
            case 173:
                this.tax_yn_select = (GridColumn)target;
                break;
            case 174:
                this.sup_amt_select_back = (GridColumn)target; // 공급가액
                break;
            case 175:
                this.vat_select_back = (GridColumn)target; // 부가세
                break;
            case 176:
                this.tot_amt_select_back = (GridColumn)target;
                break;
            case 177:
                this.pcode_select = (GridColumn)target; // 품목명_코드
                break;
            case 178:
                this.pcode_dealnum = (GridColumn)target;
                break;
            case 179:
                this.comp_name_real_select = (GridColumn)target;
                break;
            case 180:
                this.taxptypenm_select = (GridColumn)target;
                break;
            case 181:
                this.vattype_select = (GridColumn)target;
                break;
            case 182:
                this.col_charge_name_select = (GridColumn)target;
                break;
            case 183:
                this.cust_cate_name_select = (GridColumn)target; 
                break;
            case 184:
                this.cust_cate2_name_select = (GridColumn)target;
                break;
            case 185:
                this.cust_cate3_name_select = (GridColumn)target;
                break;
            case 186:
                this.dataview_select = (TableView)target;
                this.dataview_select.CellValueChanged += new CellValueChangedEventHandler(this.dataview_select_CellValueChanged);
                this.dataview_select.ShowingEditor += new ShowingEditorEventHandler(this.dataview_select_ShowingEditor);
                this.dataview_select.RowDoubleClick += new RowDoubleClickEventHandler(this.dataview_select_RowDoubleClick);
                break;
            case 187:
                this.txt_Sup = (System.Windows.Controls.TextBlock)target;
                break;
            case 188:
                this.txt_Vat = (System.Windows.Controls.TextBlock)target;
                break;
            case 189:
                this.txt_Total = (System.Windows.Controls.TextBlock)target;
                break;
            default:
                this._contentLoaded = true;
                break;
            }
        }
    }
}

using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.ComponentModel;
using System.Data.OleDb;
using System.Collections.Generic;
using Microsoft.Win32;

using MjLib;
using MjWpfControls;

using J3Main.Modules;
using J3Main.Properties;

namespace J3Main
{
   /// <summary>
   /// CustomersImportUC.xaml에 대한 상호 작용 논리
   /// </summary>
   public partial class CustomersImportUC : MdiChildCommon
   {
      private void btnHidden_Click(object sender, RoutedEventArgs e) {
         MsgBox.ShowInformation(Properties.Resources.Str04492 + "\n\n" + Properties.Resources.Str04490 + "\n" + Properties.Resources.Str04489 + "\n\n" +
            Properties.Resources.Str04514, GMod.GetApplicationProductName());
      }

      private void btnBeginRecvbl_Click(object sender, RoutedEventArgs e) {
         MsgBox.ShowInformation(string.Format(Properties.Resources.Str10184, Properties.Resources.Str01715), GMod.GetApplicationProductName());
      }

      private void btnBeginArrear_Click(object sender, RoutedEventArgs e) {
         MsgBox.ShowInformation(string.Format(Properties.Resources.Str10184, Properties.Resources.Str01718), GMod.GetApplicationProductName());
      }


      /*#####################################################################################################################
       *                                                                                                      FUNCTION
       #####################################################################################################################*/
      private bool InitControls()
      {
         if (!this.LoadedCommon(m_cfgForm))
            return false;
         if (GVar.ConfigDB.AddonCMSLink)
            this.gbCMSInfo.Visibility = Visibility.Visible;
         if (GVar.ConfigDB.AddonLebj6307 && GVar.License.RegisterID == "valvoza6307")
            this.dcp_Valvoza0.Visibility = Visibility.Visible;

         InitDataGrid();
         InitComboBox();

         string folderPath = Settings.Default.ImportExcelPath_Customer;

         if (System.IO.File.Exists(folderPath))
            this.txtPath.Text = folderPath;
         else
         {
            Settings.Default.ImportExcelPath_Customer = string.Empty;
            Settings.Default.Save();
         }

         this.gbOnlineOrder.Visibility = Visibility.Visible; // 온라인직접결제 항목 표시

         this.gbQuickOrder.Visibility = Visibility.Visible; // 간편주문결제 항목 표시

         if (GVar.ConfigDB.AddonPointManage)
            this.gbPoint.Visibility = Visibility.Visible;

         if (GVar.ConfigDB.AddonWeblink) {
            this.gbUserDefine9_16.Visibility = Visibility.Visible;
            this.gbWlcharge.Visibility = Visibility.Visible;
         }

         chkUserDefineView.IsChecked = bool.Parse(m_cfgForm.GetValue("거래처엑셀가져오기_추가항목명칭표기", false.ToString()));
         UpdateUserDefine(chkUserDefineView.IsChecked == true, true);
         return true;
      }

      private void InitDataGrid()
      {
         this.dataGridExcel.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL, MjWpfControls.MjDataGrid.CustomSummaryType.None);
      }

      private bool InitComboBox()
      {
         try
         {
            this.cmbCompName.Tag = new ComboBoxTag(lblCompName.Content.ToString(), "comp_name");
            this.cmbCompAlias.Tag = new ComboBoxTag(lblCompAlias.Content.ToString(), "comp_alias");
            this.cmbCode1.Tag = new ComboBoxTag(lblCode1.Content.ToString(), "code1");
            this.cmbCode2.Tag = new ComboBoxTag(lblCode2.Content.ToString(), "code2");
            this.cmbBiztype.Tag = new ComboBoxTag(lblBiztype.Content.ToString(), "biztype");
            this.cmbOcode.Tag = new ComboBoxTag(lblOcode.Content.ToString(), "ocode");
            this.cmbCharge.Tag = new ComboBoxTag(lblCharge.Content.ToString(), "charge_name");
            this.cmbCharge2.Tag = new ComboBoxTag(lblCharge2.Content.ToString(), "charge_name2");
            this.cmbCustCateName.Tag = new ComboBoxTag(lblCustCateCode.Content.ToString(), "cust_cate_name");
            this.cmbCustCate2Name.Tag = new ComboBoxTag(lblCustCate2Code.Content.ToString(), "cust_cate2_name");
            this.cmbCustCate3Name.Tag = new ComboBoxTag(lblCustCate3Code.Content.ToString(), "cust_cate3_name");
            this.cmbCeoName.Tag = new ComboBoxTag(lblCeoName.Content.ToString(), "ceo_name");
            this.cmbOpendate.Tag = new ComboBoxTag(lblOpendate.Content.ToString(), "opendate");
            this.cmbBizItem.Tag = new ComboBoxTag(lblBizItem.Content.ToString(), "biz_item");
            this.cmbCompSn.Tag = new ComboBoxTag(lblCompSn.Content.ToString(), "comp_sn");
            this.cmbBizStatus.Tag = new ComboBoxTag(lblBizStatus.Content.ToString(), "biz_status");
            this.cmbSubCompSn.Tag = new ComboBoxTag(lblSubCompSn.Content.ToString(), "sub_comp_sn");
            this.cmbZipcode.Tag = new ComboBoxTag(lblZipcode.Content.ToString(), "zipcode");
            this.cmbAddrM.Tag = new ComboBoxTag(lblAddrM.Content.ToString(), "addr_m");
            this.cmbAddrD.Tag = new ComboBoxTag(lblAddrD.Content.ToString(), "addr_d");
            this.cmbTelno.Tag = new ComboBoxTag(lblTelno.Content.ToString(), "telno");
            this.cmbHpno.Tag = new ComboBoxTag(lblHpno.Content.ToString(), "hpno");
            this.cmbFaxno.Tag = new ComboBoxTag(lblFax.Content.ToString(), "faxno");
            this.cmbEmail.Tag = new ComboBoxTag(lblEmail.Content.ToString(), "email");
            this.cmbBankbook.Tag = new ComboBoxTag(lblBankbook.Content.ToString(), "bankbook");
            this.cmbBeginPt.Tag = new ComboBoxTag(lblBeginPt.Content.ToString(), "begin_pt");
            this.cmbVattype.Tag = new ComboBoxTag(lblVattype.Content.ToString(), "vattype");
            this.cmbTradestopYn.Tag = new ComboBoxTag(lblTradestopYn.Content.ToString(), "tradestop_yn");
            this.cmbBeginArrear.Tag = new ComboBoxTag(lblBeginArrear.Content.ToString(), "begin_arrear");
            this.cmbBuyPriceNo.Tag = new ComboBoxTag(lblBuyPriceNo.Content.ToString(), "buy_price_no");
            this.cmbBuyDcrate.Tag = new ComboBoxTag(lblBuyDcrate.Content.ToString(), "buy_dcrate");
            this.cmbBeginRecvbl.Tag = new ComboBoxTag(lblBeginRecvbl.Content.ToString(), "begin_recvbl");
            this.cmbSalePriceNo.Tag = new ComboBoxTag(lblSalePriceNo.Content.ToString(), "sale_price_no");
            this.cmbSaleDcrate.Tag = new ComboBoxTag(lblSaleDcrate.Content.ToString(), "sale_dcrate");
            this.cmbLimitAmt.Tag = new ComboBoxTag(lblLimitAmt.Content.ToString(), "limit_amt");
            this.cmbPrintRecvbl.Tag = new ComboBoxTag(lblPrintRecvbl.Content.ToString(), "print_recvbl");
            this.cmbSettlementDay.Tag = new ComboBoxTag(lblSettlementDay.Content.ToString(), "settlement_day");
            this.cmbLimitAmtOffYn.Tag = new ComboBoxTag(lblLimitAmtOffYn.Content.ToString(), "limit_amt_off_yn");
            this.cmbTaxbillChargeName.Tag = new ComboBoxTag(lblTaxbillChargeName.Content.ToString(), "tax_charge_name");
            this.cmbTaxbillChargeEmail.Tag = new ComboBoxTag(lblTaxbillChargeEmail.Content.ToString(), "tax_charge_email");
            this.cmbTaxbillChargeHpno.Tag = new ComboBoxTag(lblTaxbillChargeHpno.Content.ToString(), "tax_charge_hpno");
            this.cmbTaxbillChargeName2.Tag = new ComboBoxTag(lblTaxbillChargeName2.Content.ToString(), "tax_charge_name2");
            this.cmbTaxbillChargeEmail2.Tag = new ComboBoxTag(lblTaxbillChargeEmail2.Content.ToString(), "tax_charge_email2");
            this.cmbTaxbillChargeHpno2.Tag = new ComboBoxTag(lblTaxbillChargeHpno2.Content.ToString(), "tax_charge_hpno2");
            this.cmbLoginId.Tag = new ComboBoxTag(lblLoginId.Content.ToString(), "login_id");
            this.cmbLoginPasswd.Tag = new ComboBoxTag(lblLoginPasswd.Content.ToString(), "login_passwd");

            this.cmbCustBankname.Tag = new ComboBoxTag(lblCustBankname.Content.ToString(), "cust_bankname");
            this.cmbCustBankBook.Tag = new ComboBoxTag(lblCustBankBook.Content.ToString(), "cust_bankbook");
            this.cmbCust_accountholder.Tag = new ComboBoxTag(lblCust_accountholder.Content.ToString(), "cust_accountholder");
            this.cmbCust_bank_remarks.Tag = new ComboBoxTag(lblCust_bank_remarks.Content.ToString(), "cust_bank_remarks");

            if (GVar.ConfigDB.AddonCMSLink) {
               this.cmbCmsBankname.Tag = new ComboBoxTag(lblCmsBankname.Content.ToString(), "cms_bankname");
               this.cmbCms_acntnumber.Tag = new ComboBoxTag(lblCms_acntnumber.Content.ToString(), "cms_acntnumber");
               this.cmbCms_accountholder.Tag = new ComboBoxTag(lblCms_accountholder.Content.ToString(), "cms_accountholder");
               this.cmbCms_bank_remarks.Tag = new ComboBoxTag(lblCms_bank_remarks.Content.ToString(), "cms_bank_remarks");
            }

            this.cmbRemarks.Tag = new ComboBoxTag(lblRemarks.Content.ToString(), "remarks");
            this.cmbMemo.Tag = new ComboBoxTag(lblMemo.Content.ToString(), "memo");
            this.cmbHidden.Tag = new ComboBoxTag(lblHidden.Content.ToString(), "hidden");
            this.cmbSms.Tag = new ComboBoxTag(lblSms.Content.ToString(), "smsnonuse");

            this.cmbUserDefine1.Tag = new ComboBoxTag(lblUserDefine1.Content.ToString(), "user_define1");
            this.cmbUserDefine2.Tag = new ComboBoxTag(lblUserDefine2.Content.ToString(), "user_define2");
            this.cmbUserDefine3.Tag = new ComboBoxTag(lblUserDefine3.Content.ToString(), "user_define3");
            this.cmbUserDefine4.Tag = new ComboBoxTag(lblUserDefine4.Content.ToString(), "user_define4");
            this.cmbUserDefine5.Tag = new ComboBoxTag(lblUserDefine5.Content.ToString(), "user_define5");
            this.cmbUserDefine6.Tag = new ComboBoxTag(lblUserDefine6.Content.ToString(), "user_define6");
            this.cmbUserDefine7.Tag = new ComboBoxTag(lblUserDefine7.Content.ToString(), "user_define7");
            this.cmbUserDefine8.Tag = new ComboBoxTag(lblUserDefine8.Content.ToString(), "user_define8");
            if (GVar.ConfigDB.AddonWeblink) {
               this.cmbUserDefine9.Tag = new ComboBoxTag(lblUserDefine9.Content.ToString(), "user_define9");
               this.cmbUserDefine10.Tag = new ComboBoxTag(lblUserDefine10.Content.ToString(), "user_define10");
               this.cmbUserDefine11.Tag = new ComboBoxTag(lblUserDefine11.Content.ToString(), "user_define11");
               this.cmbUserDefine12.Tag = new ComboBoxTag(lblUserDefine12.Content.ToString(), "user_define12");
               this.cmbUserDefine13.Tag = new ComboBoxTag(lblUserDefine13.Content.ToString(), "user_define13");
               this.cmbUserDefine14.Tag = new ComboBoxTag(lblUserDefine14.Content.ToString(), "user_define14");
               this.cmbUserDefine15.Tag = new ComboBoxTag(lblUserDefine15.Content.ToString(), "user_define15");
               this.cmbUserDefine16.Tag = new ComboBoxTag(lblUserDefine16.Content.ToString(), "user_define16");

               this.cmbWlchargeCode1.Tag = new ComboBoxTag(lblWlchargeCode1.Content.ToString(), "wlcharge_name1");
               this.cmbWlchargeCode2.Tag = new ComboBoxTag(lblWlchargeCode2.Content.ToString(), "wlcharge_name2");
               this.cmbWlchargeCode3.Tag = new ComboBoxTag(lblWlchargeCode3.Content.ToString(), "wlcharge_name3");
               this.cmbWlchargeCode4.Tag = new ComboBoxTag(lblWlchargeCode4.Content.ToString(), "wlcharge_name4");
               this.cmbWlchargeCode5.Tag = new ComboBoxTag(lblWlchargeCode5.Content.ToString(), "wlcharge_name5");
               this.cmbWlchargeCode6.Tag = new ComboBoxTag(lblWlchargeCode6.Content.ToString(), "wlcharge_name6");
               this.cmbWlchargeCode7.Tag = new ComboBoxTag(lblWlchargeCode7.Content.ToString(), "wlcharge_name7");
               this.cmbWlchargeCode8.Tag = new ComboBoxTag(lblWlchargeCode8.Content.ToString(), "wlcharge_name8");
            }

         
            this.cmbQuickOrderLoginId.Tag = new ComboBoxTag(lblQuickOrderLoginId.Content.ToString(), "quickorder_id");
            this.cmbQuickOrderLoginPasswd.Tag = new ComboBoxTag(lblQuickOrderLoginPasswd.Content.ToString(), "quickorder_passwd");

            this.cmbPtCash.Tag = new ComboBoxTag(lblPtCash.Content.ToString(), "pt_cash");
            this.cmbPtCard.Tag = new ComboBoxTag(lblPtCard.Content.ToString(), "pt_card");
            this.cmbPtIndex.Tag = new ComboBoxTag(lblPtIndex.Content.ToString(), "pt_index");

            if (GVar.ConfigDB.AddonLebj6307) {
               this.cmbValvoza_autopricedc.Tag = new ComboBoxTag(lblValvoza_autopricedc.Content.ToString(), "valvoza_autopricedc");
            }

         }
         catch (Exception ex) { MsgBox.ShowInformation(ex.Message, ""); return false; }
         return true;
      }

      private bool OpenFile()
      {
         string path = string.Empty;

         try
         {
            OpenFileDialog diag = new OpenFileDialog();
            path = Settings.Default.ImportExcelPath_Customer;

            if (path == "")//디렉토리 정보가 없으면.
            {
               diag.InitialDirectory = Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
            }
            else if (File.Exists(path))
            {
               diag.InitialDirectory = System.IO.Path.GetDirectoryName(path);
            }
            else
            {
               Settings.Default.ImportExcelPath_Customer = string.Empty; Settings.Default.Save();
            }

            diag.DefaultExt = ".xls";
            diag.Filter = "Excel file|*.xls;*.xlsx;*.xlsm";

            bool? result = diag.ShowDialog();
            if (result == false || result == null)
               return false;

            if (!System.IO.File.Exists(diag.FileName))
            {
               MsgBox.ShowInformation(Properties.Resources.Str04393, "");
               return false;
            }
            txtPath.Text = diag.FileName;


            if (txtPath.Text != "" || txtPath.Text != string.Empty)
            {
               Settings.Default.ImportExcelPath_Customer = txtPath.Text;
               Settings.Default.Save();
            }
         }
         catch (Exception ex)
         {
            MsgBox.ShowInformation(ex.Message, "");
            ResetControls();
            return false;
         }

         return true;
      }

      private void ResetControls()
      {
         this.txtPath.Text = string.Empty;
         this.cmbSheet.Items.Clear();
         this.dataGridExcel.ItemsSource = null;

         //reset combobox col
         foreach (var combo in ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes))
         {
            combo.ItemsSource = null;
         }
         RefreshDataCount();
         AddLog(Properties.Resources.Str04387);
      }

      private string SetConnectString(string _path)
      {
         return string.Format("Provider=Microsoft.ACE.OLEDB.12.0; Extended Properties = Excel 12.0;Data Source = {0};", txtPath.Text);
      }


      private bool InitExcelSheet()
      {
         OleDbConnection conn = null;
         DataTable dt;
         try
         {
            if (txtPath.Text == null || txtPath.Text == string.Empty || !File.Exists(txtPath.Text))
            {
               MsgBox.ShowInformation(Properties.Resources.Str04392, "");
               return false;
            }

            conn = new OleDbConnection(GMod.GetExcelConnectString(txtPath.Text));
            conn.Open();

            dt = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);
            if (dt == null) {
               conn.Close();
               MsgBox.ShowInformation(Properties.Resources.Str04391, "");
               return false;
            }


            this.cmbSheet.Items.Clear();
            this.cmbSheet.DisplayMemberPath = "Value";
            this.cmbSheet.SelectedValuePath = "Key";
            List<KeyValuePair<string, string>> itemSheet = new List<KeyValuePair<string, string>>();


            for (int i = 0; i < dt.Rows.Count; i++)
            {
               string[] sheets = dt.Rows[i]["TABLE_NAME"].ToString().Split('$');
               if (sheets.Length > 1 && (sheets[1].Contains("FilterDatabase") || sheets[1].Contains("Print_Titles")))
                  continue;

               if (sheets[0].Contains("DvListSource1") 
                  || sheets[0].ToUpper().Contains("FILTERDATABASE") 
                  || sheets[0].ToUpper().Contains("PRINT_TITLES"))
                  continue;
               OleDbCommand cmdCheckExist = new OleDbCommand("SELECT * FROM [" + dt.Rows[i]["TABLE_NAME"].ToString() + "]", conn);
               OleDbDataReader reader = cmdCheckExist.ExecuteReader();
               bool hasRows = reader.HasRows;
               reader.Close();
               if (!hasRows)
               {
                  continue;
               }
               else
               {
                  this.cmbSheet.Items.Add(new KeyValuePair<string, string>(dt.Rows[i]["TABLE_NAME"].ToString(), sheets[0].Replace("'", "").Trim()));
               }
            }

            // Select fields sheet for default
            cmbSheet.SelectedIndex = 0;
            for (int i = 0; i < cmbSheet.Items.Count; i++)
            {
               if (((KeyValuePair<string, string>)cmbSheet.Items[i]).Value == Properties.Resources.Str00705)  // 입력양식 
               {
                  cmbSheet.SelectedIndex = i;
               }
            }
            conn.Close();
         }
         catch (InvalidOperationException)
         {
            GVar.SetUpAccessDataBaseX64();
            return false;
         }
         catch (Exception ex)
         {
            MsgBox.ShowInformation(ex.Message, "");
            return false;
         }
         finally
         {
            if (conn != null)
            {
               conn.Dispose();
            }
         }
         return true;
      }

      private bool LoadExcelSheet()
      {
         try
         {
            if (!IsValidExcelFile()) return false;

            DataTable dt = new DataTable();
            using (OleDbConnection conn = new OleDbConnection(GMod.GetExcelConnectString(txtPath.Text)))
            {
               conn.Open();

               OleDbCommand cmd = new OleDbCommand("SELECT * FROM [" + this.cmbSheet.SelectedValue.ToString() + "]", conn);
               OleDbDataAdapter adapter = new OleDbDataAdapter();

               adapter.SelectCommand = cmd;
               adapter.Fill(dt);	// sheet 에서 읽어들인 data
            }

            EmptyColumnDel(dt);

            dataGridExcel.ItemsSource = dt;
            RefreshDataCount();
            FillComboBoxItems();
            string str = string.Format(Properties.Resources.Str04399, ((KeyValuePair<string, string>)cmbSheet.SelectedItem).Value.ToString());
            AddLog(str);
         }
         catch (Exception ex)
         {
            MsgBox.ShowInformation(ex.Message, "");
            return false;
         }
         return true;
      }

      private void EmptyColumnDel(DataTable dt) {
         bool IsEmptyCol = true;
         for (int j = 0; j < dt.Columns.Count; j++) {
            for (int k = 0; k < dt.Rows.Count; k++) {
               IsEmptyCol = false;
               if (dt.Rows[k][j].ToString().Trim() != "") {
                  IsEmptyCol = true;
                  break;
               }
            }
            if (!IsEmptyCol) {
               dt.Columns.RemoveAt(j);
               j--;
            } else {
               //문자열 컬럼이면 trim
               if (dt.Columns[j].DataType == typeof(System.String)) {
                  for (int k = 0; k < dt.Rows.Count; k++) {
                     dt.Rows[k][j] = dt.Rows[k][j].ToString().Trim();
                  }
               }
            }
         }
      }

      private void RefreshDataCount()
      {
         if (dataGridExcel == null)
            return;
         this.txtDataCnt.Text = dataGridExcel.VisibleRowCount.ToString("#,##0");
         this.txtDataCnt_top.Text = dataGridExcel.VisibleRowCount.ToString("#,##0");
      }

      //컬럼명을 콤보박스에 바인딩
      private void FillComboBoxItems()
      {
         List<KeyValuePair<int, string>> itemsCol_num = new List<KeyValuePair<int, string>>();

         itemsCol_num.Add(new KeyValuePair<int, string>(0, "*"));

         for (int i = 1; i < this.dataGridExcel.Columns.Count; i++)
         {
            itemsCol_num.Add(new KeyValuePair<int, string>(i, this.dataGridExcel.Columns[i].HeaderCaption.ToString()));
         }

         foreach (var combo in ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes))
         {
            combo.ItemsSource = itemsCol_num;
            combo.SelectedValuePath = "Key";
            combo.DisplayMemberPath = "Value";

            if (SelectComboBoxItem(combo))
            {
               if (((ComboBoxTag)combo.Tag).field.ToString() == "begin_recvbl" && combo.SelectedIndex > 0)
                  setOptAmtDecNum(combo);

               if (((ComboBoxTag)combo.Tag).ToString() == "begin_arrear" && combo.SelectedIndex > 0)//전미수금 설정하면.
                  setOptAmtDecNum(combo);

               if (((ComboBoxTag)combo.Tag).ToString() == "limit_amt_off_yn" && combo.SelectedIndex > 0)//한도무사용여부 설정하면.
                  setOptAmtDecNum(combo);
            }
         }
      }
   }
}

/*
 * Lets the user enter the details of an amended electronic tax invoice for one of four revision
 * reason codes, "01" to "04". It edits, in place, a DataTable that the caller passes in. On load,
 * InitLoad sets the labels and field locks for the reason code. InitSpread formats the grid,
 * RefreshSheet copies the first row's header values into the form, and every row is then accepted
 * as the unchanged baseline. Grid edits recompute line amounts and the form totals. The confirm
 * button checks the invoice type change, copies the form back into every row, validates, asks for
 * confirmation and closes with DialogResult true.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Data;
using MjLib;
using MjWpfControls;
using CallaVel.BaseClasses;
using CallaVel.DbObject;
using DevExpress.Xpf.Grid;
using J3Main;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;

namespace CallaVel
{
    /// <summary>
    /// ETaxV3IssueDiag5Window.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ETaxV3IssueDiag5Window : Window
    {
        /// <summary>
        /// Per-user form settings, loaded in the constructor and handed to the shared load and
        /// close helpers.
        /// </summary>
        private IConfigManager m_cfgForm;
        /// <summary>
        /// Grid layout settings, looked up by the form config's ID and applied to dataGrid1 in
        /// InitSpread.
        /// </summary>
        private IConfigManager m_cfgGrid;

        /// <summary>
        /// The caller's detail table, one row per item line, each row repeating the same header
        /// values. The form reads from and writes to it directly, so the caller sees every change.
        /// </summary>
        private DataTable m_dtTable;
        /// <summary>
        /// Chooses how CellValueChanged_Amount splits qty*price. True treats the product as a total
        /// to split into supply and VAT; false treats it as the supply amount and adds VAT on top.
        /// It is set in RefreshSheet from the first row.
        /// </summary>
        private bool m_bVatType;
        /// <summary>
        /// cmbType index at load (0, 1 or 2), kept so btnSelect_Click can tell whether the user
        /// changed the invoice type.
        /// </summary>
        private int m_iETaxType;
        /// <summary>
        /// Revision reason code passed by the caller ("01" to "04"). It selects the layout, the
        /// validation rules and which fields are editable.
        /// </summary>
        private string m_sETaxType;


        // 전자세금계산서 상세정보 객체
        public DataTable m_dtTable_Back { get; set; }

        /// <summary>
        /// Only stores the inputs and loads the configs; filling the controls waits for
        /// Window_Loaded, when the shared load helper has run.
        /// </summary>
        public ETaxV3IssueDiag5Window(DataTable _m_dtTable, string _sETaxType)
        {
            InitializeComponent();

            // Settings are keyed by the window class name, so every instance of this window shares
            // one stored layout.
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            m_dtTable = _m_dtTable;
            m_sETaxType = _sETaxType;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The shared load helper can reject opening the window; the window then closes before
            // any data is touched.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

            InitLoad();

            // A PC-level option marks the title so the user can see that invoices go to the test
            // server.
            if (GVar.ConfigPC.GetValue("기능제한_세금계산서테스트서버사용", "0") == "1")
            {
                Title += "_Test Server";
            }

            InitSpread();

            // InitLoad and InitSpread have already run, so a null table still shows a laid-out but
            // empty window after the message.
            if (m_dtTable == null)
            {
                MessageBox.Show("데이터조회시 오류가 발생하였습니다!", Properties.Resources.Str01055);
                return;
            }

            // RefreshSheet requires at least one row, because the header fields come from Rows[0].
            this.RefreshSheet();

            // Accepting every row here turns the values written by RefreshSheet (zeroed amounts
            // for "02", dealdate for "02" to "04") into the baseline. Afterwards only user edits
            // leave a row Modified, which btnSelect_Click checks before issuing.
            for (int i = 0; i < m_dtTable.Rows.Count; i++)
            {
                m_dtTable.Rows[i].AcceptChanges();
            }
        }

        /// <summary>
        /// Configures titles, notice labels and which buyer fields are editable for the reason
        /// code. An unknown code leaves the XAML defaults.
        /// </summary>
        private void InitLoad()
        {
            switch (this.m_sETaxType)
            {
                // For "01" the buyer can be re-chosen. The customer finder replaces the plain name
                // box, and a pick fills the buyer fields through fbCustomer_AfterFind.
                case "01":  // 착오
                    {
                        Title = "기재사항 착오 수정분 입력(수정전자세금계산서)";

                        lab_Title1.Content = "※ 여기서 수정한 내용은 매출전표에 자동반영되지 않기 때문에";
                        lab_Title2.Content = "   금액변동시 매출전표는 직접수정하셔야 합니다.";
                        lab_Title3.Content = "   당초 세금계산서 작성일을 기재하는 것이 원칙이며, 정정 사유 중 ";
                        lab_Title4.Content = "   작성일자를 잘못 기재한 경우만 올바른 작성일자로 수정 가능합니다.";

                        lab_Title1.Visibility = Visibility.Visible;
                        lab_Title2.Visibility = Visibility.Visible;
                        lab_Title3.Visibility = Visibility.Visible;
                        lab_Title4.Visibility = Visibility.Visible;

                        dck_bigo1.Visibility = Visibility.Visible;
                        dck_bigo2.Visibility = Visibility.Collapsed;
                        fbCustomer.Visibility = Visibility.Visible;
                        txt_c_comp_name.Visibility = Visibility.Collapsed;
                        // The finder searches sales-side customers and may add a new customer from
                        // the search dialog.
                        var Params = new CustomersFindWindow.Params("");
                        Params.BizMode = BizMode.SALE;
                        Params.IsAllowAddNew = true;
                        fbCustomer.Parms = Params;

                    }
                    break;

                case "02":  // 변동
                    {
                        Title = "공급가액 변동 수정분 입력(수정전자세금계산서)";
                        lab_Title1.Content = "※ 여기서 수정한 내용은 매출전표에 자동반영되지 않기 때문에";
                        lab_Title2.Content = "   금액변동시 매출전표는 직접수정하셔야 합니다.";
                        lab_Title3.Content = "※ 당초 발금한 금액의 증감이 발행한 경우에 사용하며 ";
                        lab_Title4.Content = "   증감시킬 금액에 대해 정(+) 또는 부(-)의 수정세금계산서가 발행합니다.";

                        lab_Title1.Visibility = Visibility.Visible;
                        lab_Title2.Visibility = Visibility.Visible;
                        lab_Title3.Visibility = Visibility.Visible;
                        lab_Title4.Visibility = Visibility.Visible;
                        lab_Title5.Visibility = Visibility.Visible;
                        lab_Title6.Visibility = Visibility.Visible;

                        // For "02" the buyer identity and the header remark are fixed; only
                        // amounts and the other editable fields change.
                        txt_c_comp_sn.IsReadOnly = true;
                        txt_c_ceo_name.IsReadOnly = true;
                        txt_c_sub_comp_sn.IsReadOnly = true;
                        txt_c_addr.IsReadOnly = true;
                        txt_c_biz_status.IsReadOnly = true;
                        txt_c_biz_item.IsReadOnly = true;
                        txt_remarks_m.IsReadOnly = true;

                        dck_bigo1.Visibility = Visibility.Visible;
                        dck_bigo2.Visibility = Visibility.Collapsed;

                        txt_c_comp_name.IsReadOnly = true;
                    }
                    break;

                case "03":  // 환입
                    {
                        Title = "재화환입 수정분 입력(수정전자세금계산서)";

                        lab_Title1.Content = "※ 반품된 금액만큼만 부(-)의 수정분(직접입력)을 발행합니다.";
                        lab_Title2.Content = "※ 환입된 날의 다음달 10일까지가 발급기한입니다.";
                        lab_Title3.Content = "   발급기한의 경과 시 가산세 대상이 될 수 있습니다.";

                        lab_Title1.Visibility = Visibility.Visible;
                        lab_Title2.Visibility = Visibility.Visible;
                        lab_Title3.Visibility = Visibility.Visible;

                        txt_c_comp_sn.IsReadOnly = true;
                        txt_c_ceo_name.IsReadOnly = true;
                        txt_c_sub_comp_sn.IsReadOnly = true;
                        txt_c_addr.IsReadOnly = true;
                        txt_c_biz_status.IsReadOnly = true;
                        txt_c_biz_item.IsReadOnly = true;
                        txt_remarks_m.IsReadOnly = true;

                        // Return of goods is the only case that shows dck_bigo2 instead of
                        // dck_bigo1.
                        dck_bigo1.Visibility = Visibility.Collapsed;
                        dck_bigo2.Visibility = Visibility.Visible;

                        txt_c_comp_name.IsReadOnly = true;

                    }
                    break;

                case "04":  // 계약해제
                    {
                        Title = "계약의 해제 수정분 입력(수정전자세금계산서)";

                        lab_Title1.Content = "※ 당초세금계산서 금액 만큼의 부(-)의 수정분을 발행합니다.";
                        lab_Title2.Content = "※ 계약해제일의 다음달 10일까지가 발급기한입니다.";
                        lab_Title3.Content = "   발급기한의 경과 시 가산세 대상이 될 수 있습니다.";

                        lab_Title1.Visibility = Visibility.Visible;
                        lab_Title2.Visibility = Visibility.Visible;
                        lab_Title3.Visibility = Visibility.Visible;

                        txt_c_comp_sn.IsReadOnly = true;
                        txt_c_ceo_name.IsReadOnly = true;
                        txt_c_sub_comp_sn.IsReadOnly = true;
                        txt_c_addr.IsReadOnly = true;
                        txt_c_biz_status.IsReadOnly = true;
                        txt_c_biz_item.IsReadOnly = true;
                        txt_remarks_m.IsReadOnly = true;

                        dck_bigo1.Visibility = Visibility.Visible;
                        dck_bigo2.Visibility = Visibility.Collapsed;

                        // For contract cancellation every column's editing flag is reset to the
                        // grid default, and the type and receipt combos are locked, so the
                        // original invoice is reissued as is.
                        for (int i = 0; i < dataGrid1.Columns.Count; i++)
                        {
                            dataGrid1.Columns[i].AllowEditing = DevExpress.Utils.DefaultBoolean.Default;
                        }

                        this.cmbType.IsEnabled = false;
                        this.cmbrecved_yn.IsEnabled = false;

                        txt_c_comp_name.IsReadOnly = true;
                    }
                    break;
            }

        }

        /// <summary>
        /// Applies the user grid layout, then number formats. Quantity uses the database's quantity
        /// decimal places; price, supply amount and VAT use the price decimal places.
        /// </summary>
        private void InitSpread()
        {
            dataGrid1.SetMjStyle(this.m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL, MjDataGrid.CustomSummaryType.None);

            dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, true, false, true, false);
            dataGrid1.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum, true, false, true, false);
            dataGrid1.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptPriceDecNum, true, false, true, false);
            dataGrid1.SetColumnTypeNumber("vat", GVar.ConfigDB.OptPriceDecNum, true, false, true, false);
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Lets the shared helper store the user's form settings.
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        /// <summary>
        /// Fills the form from the table. The grid lists every row, while header controls show
        /// values from the first row only. It also derives m_iETaxType and m_bVatType and sets
        /// "seq" as the primary key.
        /// </summary>
        private void RefreshSheet()
        {
            
            // For a supply-price change the amounts start at zero, so the user enters only the
            // increase or decrease. AcceptChanges keeps the zeroing from counting as a user edit.
            if (m_sETaxType == "02") //수정사유코드코드가 02이면...
            {
                for (int i = 0; i < m_dtTable.Rows.Count; i++)
                {
                    DataRow dr = m_dtTable.Rows[i];

                    dr["sup_amt_sum"] = 0; 
                    dr["vat_sum"] = 0;
                    dr["price"] = 0;
                    dr["sup_amt"] = 0;
                    dr["vat"] = 0;

                    dr.AcceptChanges();
                }
            }
            
            dataGrid1.ItemsSource = m_dtTable;

            DataRow dr_first = m_dtTable.Rows[0];

            this.txt_o_comp_sn.Text = dr_first["o_comp_sn"].ToString();
            this.txt_o_comp_name.Text = dr_first["o_comp_name"].ToString();
            this.txt_o_ceo_name.Text = dr_first["o_ceo_name"].ToString();
            this.txt_o_sub_comp_sn.Text = dr_first["o_sub_comp_sn"].ToString();
            this.txt_o_addr.Text = dr_first["o_addr"].ToString();
            this.txt_o_biz_status.Text = dr_first["o_biz_status"].ToString();
            this.txt_o_biz_item.Text = dr_first["o_biz_item"].ToString();

            this.txt_c_comp_sn.Text = dr_first["c_comp_sn"].ToString();

            // Only "01" uses the customer finder for the buyer name; the other codes use the
            // read-only text box.
            if (m_sETaxType == "01")
            {
                this.fbCustomer.SetTextCode(-1, dr_first["c_comp_name"].ToString());
            }
            else
            {
                txt_c_comp_name.Text = dr_first["c_comp_name"].ToString();
            }

            this.txt_c_ceo_name.Text = dr_first["c_ceo_name"].ToString();
            this.txt_c_sub_comp_sn.Text = dr_first["c_sub_comp"].ToString();
            this.txt_c_addr.Text = dr_first["c_addr"].ToString();
            this.txt_c_biz_status.Text = dr_first["c_biz_status"].ToString();
            this.txt_c_biz_item.Text = dr_first["c_biz_item"].ToString();
            this.txt_c_tax_charge_email.Text = dr_first["c_tax_charge_email"].ToString();
            this.txt_c_tax_charge_email2.Text = dr_first["c_tax_charge_email2"].ToString();

            // For "02" to "04" the write date starts as today and every row's dealdate follows it.
            // For "01" the original write date is kept.
            if (m_sETaxType == "02" || m_sETaxType == "03" || m_sETaxType == "04")
            {
                dtpwritedate.ToDay();

                foreach (DataRow dr in m_dtTable.Rows)
                {
                    dr["dealdate"] = this.dtpwritedate.EditValue;
                }
            }
            else
            {
                this.dtpwritedate.EditValue = GMod.ConvertToDateTime(dr_first["writedate"]);
            }
            

            this.txt_sup_amt_sum.Text = dr_first["sup_amt_sum"].ToString();
            this.txt_vat_sum.Text = dr_first["vat_sum"].ToString();
            this.txt_remarks_m.Text = dr_first["remarks_m"].ToString();

            // Maps tax_type_real "00", "01" and "02" to combo index 0, 1 and 2. Any other value
            // leaves the combo's selection unchanged.
            if (dr_first["tax_type_real"].ToString() == "00")
            {
                this.cmbType.SelectedIndex = 0;
            }
            else if (dr_first["tax_type_real"].ToString() == "01")
            {
                this.cmbType.SelectedIndex = 1;
            }              
            else if (dr_first["tax_type_real"].ToString() == "02")
            {
                this.cmbType.SelectedIndex = 2;
            }  

            // Recorded as the starting type so btnSelect_Click can judge whether the switch made
            // by the user is allowed.
            this.m_iETaxType = this.cmbType.SelectedIndex;

            string _sEtaxName = string.Empty;

            // Shows the revision reason's display name. Codes outside "01" to "06" leave the box
            // empty.
            switch (dr_first["changereason"].ToString())
            {
                case "01":
                    _sEtaxName = Properties.Resources.Str02567;
                    break;
                case "02":
                    _sEtaxName = Properties.Resources.Str02572;
                    break;
                case "03":
                    _sEtaxName = "재화환입";
                    break;
                case "04":
                    _sEtaxName = Properties.Resources.Str02558;
                    break;
                case "05":
                    _sEtaxName = "내국신용장 개설";
                    break;
                case "06":
                    _sEtaxName = Properties.Resources.Str02571;
                    break;
            }

            this.txt_changereason.Text = _sEtaxName;

            // The total is supply sum plus VAT sum from the first row. For "02" both were zeroed
            // above, so it shows 0.
            this.txt_sum_total.Text = (double.Parse(dr_first["sup_amt_sum"].ToString()) + double.Parse(dr_first["vat_sum"].ToString())).ToString();
            
            _sEtaxName = string.Empty;

            // recved_yn "00" selects index 0 and "01" selects index 1. AssignData writes "00" for
            // index 0 and "01" for any other index.
            switch (dr_first["recved_yn"].ToString())
            {
                case "00":
                    this.cmbrecved_yn.SelectedIndex = 0;
                    break;
                case "01":
                    this.cmbrecved_yn.SelectedIndex = 1;
                    break;
            }


            this.m_bVatType = true;

            // For example, qty 2, price 1,000 and sup_amt 2,000 match, so m_bVatType is false and
            // later edits add VAT on top of qty*price. A mismatch makes it true, so the product is
            // split. For "02" price and sup_amt are both 0 here, which gives false.
            if (double.Parse(dr_first["qty"].ToString().ToString()) *
                double.Parse(dr_first["price"].ToString().ToString()) != double.Parse(dr_first["sup_amt"].ToString().ToString()))
            {
                this.m_bVatType = true;
            }
            else
            {
                this.m_bVatType = false;
            }


            // "seq" becomes the table key, so each row's seq must be unique. btnAdd_Click and
            // btnDel_Click work through it.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, "seq");
        }

        /// <summary>
        /// Confirm handler. Each check returns early and leaves the dialog open. Only when every
        /// check and the final Yes succeed is DialogResult set to true.
        /// </summary>
        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            int i = 0;
            bool bModified = false;

            if (this.cmbType.SelectedIndex < 0)
            {
                MessageBox.Show("계산서 구분이 선택되지 않았습니다");
                return; 
            }         

            // The type rules apply only when the user changed cmbType. Index 0 (exempt) cannot
            // switch to 1 or 2, and 1 or 2 cannot switch to 0; 1 and 2 may switch between each
            // other.
            if (this.m_iETaxType != this.cmbType.SelectedIndex)
            {
                if (this.m_iETaxType == 0 &&
                    this.cmbType.SelectedIndex != 0)
                {
                    MessageBox.Show("세금계산서 구분(면세, 과세)를 변경하여 수정계산서를 발행 할 수 없습니다.\n\n변경시 국세청에 접수되지 않으며 [ERR011]오류를 반송합니다.\n\n단, 세금계산서와 영세율 계산서 간에는 변경이 가능합니다.");
                    return;
                }

                if (this.m_iETaxType == 1 || this.m_iETaxType == 2)
                {
                    if (this.cmbType.SelectedIndex == 0)
                    {
                        MessageBox.Show("세금계산서 구분(면세, 과세)를 변경하여 수정계산서를 발행 할 수 없습니다.\n\n변경시 국세청에 접수되지 않으며 [ERR011]오류를 반송합니다.\n\n단, 세금계산서와 영세율 계산서 간에는 변경이 가능합니다.");
                        return;
                    }
                }

                // Switching to the taxable type needs a non-zero VAT on every row.
                if (this.cmbType.SelectedIndex == 1)
                {
                    for (i = 0; i < m_dtTable.Rows.Count; i++)
                    {
                        if (double.Parse(m_dtTable.Rows[i]["vat"].ToString()) == 0)
                        {
                            MessageBox.Show("부가세 항목에 0인 데이터가 있습니다.\n\n세금계산서 구분이 과세인 경우 부가세가 0은 입력 될 수 없습니다.\n\n확인 후 다시 시도하여 주십시오.");
                            return;
                        }
                    }
                }
            }

            // Deadline warning for "02" to "04". If the write date falls in the previous calendar
            // month and today is past the 10th, a message warns of a possible penalty. Issuing
            // still continues.
            if ((m_sETaxType == "02") ||
                (m_sETaxType == "03") ||
                (m_sETaxType == "04"))
            {
                string _sChangeReason = string.Empty;
                string _sChange_Date = string.Empty;

                switch (m_sETaxType)
                {
                    case "02":
                        _sChangeReason = "변동사유 발생일의 ";
                        break;
                    case "03":
                        _sChangeReason = "환입된 날의 ";
                        break;
                    case "04":
                        _sChangeReason = "계약해제일의 ";
                        break;
                }

                DateTime today = DateTime.Now;
                DateTime write_date = Convert.ToDateTime(this.dtpwritedate.EditValue);
                _sChange_Date = today.ToString("yyyyMMdd");

                // Compares the year and month only. For example, a write date in the previous
                // month, checked on the 11th, warns; the same date checked on the 9th does not.
                if (write_date.ToString("yyyyMMdd").Substring(0, 6) != _sChange_Date.Substring(0, 6))
                {
                    if (write_date.ToString("yyyyMM") == today.AddMonths(-1).ToString("yyyyMM"))
                    {
                        if (today.Day > 10)
                        {
                            MessageBox.Show(_sChangeReason + "작성일자가 익월 10일을 경과했기 때문에\n가산세 대상이 될 수도 있습니다.\n(10일이 휴일일 경우 다음날까지)");
                        }
                    }
                }
            }

            // Copies the form header into every row before validating, so the later checks see the
            // values the user entered.
            if (!AssignData())
            {
                return;
            }

            if (!IsValidInPut())
            {
                return;
            }

            // For every code except "03", at least one row must be Modified after AssignData.
            // Otherwise nothing was changed and issuing stops. "03" skips this check.
            if (this.m_sETaxType != "03")
            {
                for (i = 0; i < m_dtTable.Rows.Count; i++)
                {
                    if (m_dtTable.Rows[i].RowState == DataRowState.Modified)
                    {
                        bModified = true;
                        break;
                    }
                }
            }
            else
            {
                bModified = true;
            }

            if (!bModified)
            {
                MessageBox.Show(Properties.Resources.Str00813 + "\n내용 수정후 확인을 클릭해 주십시오.", Properties.Resources.Str01055);
                return;
            }

            // Sets tax_type from the selected combo index on every row. The codes in the comments
            // below apply only to indexes 0 to 2.
            for (i = 0; i < m_dtTable.Rows.Count; i++)
            {
                DataRow dr = m_dtTable.Rows[i];

                if (this.cmbType.SelectedIndex == 0)
                {
                    //전자세금계산서 계산서발행신용카드구분(0401 : 면세계산서)
                    TableBase.ChangedAssign(dr, "tax_type", "0401");

                }
                else if (this.cmbType.SelectedIndex == 1)
                {
                    //전자세금계산서 계산서발행신용카드구분(0201 : 과세계산서)
                    TableBase.ChangedAssign(dr, "tax_type", "0201");
                }
                else if (this.cmbType.SelectedIndex == 2)
                {
                    //전자세금계산서 계산서발행신용카드구분(0202 : 영세계산서)
                    TableBase.ChangedAssign(dr, "tax_type", "0202");
                }
            }
            
            // 전자세금계산서 세액 필수값 체크
            if(!ModETax_OpenNet.ETAX_V3_Data_Validation(m_dtTable))
            {
                return;
            }
            // 전자세금계산서 세액 체크로직
            if (!ModETax_OpenNet.ETAX_V3_Data2_Validation(m_dtTable, m_dtTable_Back))
            {
                return;
            }


            // Last confirmation. No leaves the dialog open with the table already updated by
            // AssignData and the tax_type loop.
            if (MsgBox.ShowYesNo("입력한 내용대로 수정계산서를 발행하시겠습니까?", "", false) == MessageBoxResult.No)
            {
                return;
            }

            // Setting DialogResult closes the dialog. The caller then reads the modified rows from
            // its own table.
            DialogResult = true;
        }

        /// <summary>
        /// Writes the buyer fields, write date, totals, header remark, tax_type_real and recved_yn
        /// into every row, so all rows carry the same header. It currently always returns true.
        /// </summary>
        private bool AssignData()
        {
            for (int i = 0; i < m_dtTable.Rows.Count; i++)
            {
                DataRow dr = m_dtTable.Rows[i];
                
                TableBase.ChangedAssign(dr, "c_tax_charge_email", this.txt_c_tax_charge_email.Text);
                TableBase.ChangedAssign(dr, "c_tax_charge_email2", this.txt_c_tax_charge_email2.Text);

                // Hyphens are removed from the buyer's registration number before storing.
                // fbCustomer_AfterFind also loads it without hyphens.
                string temp = this.txt_c_comp_sn.Text;
                temp = temp.Replace("-", "");

                TableBase.ChangedAssign(dr, "c_comp_sn", temp);

                if (m_sETaxType == "01")
                {
                    TableBase.ChangedAssign(dr, "c_comp_name", this.fbCustomer.Text);
                }
                else
                {
                    TableBase.ChangedAssign(dr, "c_comp_name", this.txt_c_comp_name.Text);
                }

                TableBase.ChangedAssign(dr, "c_ceo_name", this.txt_c_ceo_name.Text);
                TableBase.ChangedAssign(dr, "c_sub_comp", this.txt_c_sub_comp_sn.Text);
                TableBase.ChangedAssign(dr, "c_addr", this.txt_c_addr.Text);
                TableBase.ChangedAssign(dr, "c_biz_status", this.txt_c_biz_status.Text);
                TableBase.ChangedAssign(dr, "c_biz_item", this.txt_c_biz_item.Text);
                TableBase.ChangedAssign(dr, "writedate", this.dtpwritedate.EditValue);
                // Totals come from the numeric Value of the sum boxes, which Cal_SumAmount keeps
                // in step with the grid.
                TableBase.ChangedAssign(dr, "sup_amt_sum", this.txt_sup_amt_sum.Value);
                TableBase.ChangedAssign(dr, "vat_sum", this.txt_vat_sum.Value);
                TableBase.ChangedAssign(dr, "remarks_m", this.txt_remarks_m.Text);

                if (this.cmbType.SelectedIndex == 0)
                {
                    //전자세금계산서 계산서발행신용카드구분(0401 : 면세계산서)
                    TableBase.ChangedAssign(dr, "tax_type_real", "00");
                }
                else if (this.cmbType.SelectedIndex == 1)
                {
                    //전자세금계산서 계산서발행신용카드구분(0201 : 과세계산서)
                    TableBase.ChangedAssign(dr, "tax_type_real", "01");
                }
                else if (this.cmbType.SelectedIndex == 2)
                {
                    //전자세금계산서 계산서발행신용카드구분(0202 : 영세계산서)
                    TableBase.ChangedAssign(dr, "tax_type_real", "02");
                }

                if (this.cmbrecved_yn.SelectedIndex == 0)
                {
                    TableBase.ChangedAssign(dr, "recved_yn", "00");
                }
                else
                {
                    TableBase.ChangedAssign(dr, "recved_yn", "01");
                }
            }

            return true;
        }

        /// <summary>
        /// Rejects the issue if any row has an empty item name. It stops at the first such row with
        /// a single message.
        /// </summary>
        private bool IsValidInPut()
        {
            bool bTrial = true;
            for (int i = 0; i < m_dtTable.Rows.Count; i++)
            {
                if (m_dtTable.Rows[i]["pname"].ToString() == "")
                {
                    MessageBox.Show("품목명이 등록되지 않은 행이 있습니다.!\n확인하여 주십시오.", Properties.Resources.Str01055);
                    bTrial = false;
                    break;
                }
            }

            return bTrial;
        }

        /// <summary>
        /// Recomputes a row after a grid edit. The row handle is mapped to a list index first, so
        /// sorting or filtering in the grid still finds the matching DataRow.
        /// </summary>
        private void dataview_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            DataRow dr = m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)];

            if (e.OldValue == e.Value)
            {
                return;
            }

            switch (e.Column.Name)
            {
                case "col_pname":
                    break;

                // A quantity edit recalculates only when price is non-zero, and only after the
                // user agrees.
                case "col_qty":
                    if (double.Parse(dr["price"].ToString()) == 0)
                    {

                    }
                    else if (MessageBox.Show("공급가와 부가세를 자동계산하시겠습니까?", Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                    {
                        this.CellValueChanged_Amount(dr);
                        this.Cal_SumAmount();
                    }

                    break;

                // A price edit recalculates without asking, as long as quantity is non-zero.
                case "col_price":
                    if (double.Parse(dr["qty"].ToString()) == 0)
                    {

                    }
                    else 
                    {
                        this.CellValueChanged_Amount(dr);
                        this.Cal_SumAmount();
                    }
                    break;

                // For exempt (0) and zero-rated (2) types VAT stays as entered and only the totals
                // are refreshed. For the taxable type the user may have VAT recomputed from the
                // supply amount.
                case "col_sup_amt":
                    if (this.cmbType.SelectedIndex == 0 ||
                        this.cmbType.SelectedIndex == 2)
                    {
                        this.Cal_SumAmount();
                    }
                    else
                    {
                        if (MessageBox.Show("부가세를 자동계산하시겠습니까?", Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                        {
                            this.CellValueChanged_Vat(dr);
                        }

                        this.Cal_SumAmount();
                    }

                    break;

                case "col_vat":
                    this.Cal_SumAmount();
                    break;

            }
        }

        #region 공급가, 부가세 계산
        /// <summary>
        /// Sets the row's VAT from its supply amount. It is 0 for exempt and zero-rated types;
        /// otherwise it comes from FnPrice.CalcVatExcluding.
        /// </summary>
        private void CellValueChanged_Vat(DataRow _dtRow)
        {
            double vatPrice = 0;
            double vatAmount = double.Parse(_dtRow["sup_amt"].ToString());

            if (this.cmbType.SelectedIndex == 0 ||
                this.cmbType.SelectedIndex == 2)
            {
                vatPrice = 0;
            }
            else
            {
                vatPrice = FnPrice.CalcVatExcluding(vatAmount);
            }
            
            _dtRow["vat"] = vatPrice;
        }

        /// <summary>
        /// Derives supply amount and VAT from qty*price, rounded to a whole number. For example,
        /// qty 3 at 1,000 gives 3,000. For exempt or zero-rated types the row gets sup_amt 3,000
        /// and vat 0. For taxable, m_bVatType selects splitting or adding VAT.
        /// </summary>
        private void CellValueChanged_Amount(DataRow _dtRow)
        {
            double price = 0;
            double vat = 0; //vat_price
            double amount = 0; //amount
            double qty = 0; //qty
            double maewoi = 0; //price

            qty = double.Parse(_dtRow["qty"].ToString());
            maewoi = double.Parse(_dtRow["price"].ToString());

            price = Math.Round(qty * maewoi);

            // A zero product, for example qty 0, leaves the row's sup_amt and vat untouched.
            if (price == 0)         //  금액이   계산 되지 않았으면 리턴
            {
                return;
            }

            if (this.cmbType.SelectedIndex == 0 ||
                this.cmbType.SelectedIndex == 2)
            {
                amount = price;
                vat = 0;
            }
            else
            {
                if (this.m_bVatType) //단가업무이면
                {
                    amount = FnPrice.CalcSupply(price);
                    // VAT is whatever remains after the supply part, so sup_amt + vat always
                    // equals the rounded product.
                    vat = price - amount;
                }
                else                // 단가+부가세 업무이면
                {
                    amount = price;
                    vat = FnPrice.CalcVatExcluding(amount);
                }
            }

            _dtRow["sup_amt"] = amount;
            _dtRow["vat"] = vat;
        }
        #endregion

        /// <summary>
        /// Sums sup_amt and vat over all rows (the empty filter means no filter) into the sum
        /// boxes. The total is then parsed back from those texts.
        /// </summary>
        private void Cal_SumAmount()
        {
            txt_sup_amt_sum.Text = m_dtTable.Compute("Sum(sup_amt)", "").ToString();
            txt_vat_sum.Text = m_dtTable.Compute("Sum(vat)", "").ToString();


            this.txt_sum_total.Text = (double.Parse(txt_sup_amt_sum.Text.ToString()) +
                                     double.Parse(txt_vat_sum.Text.ToString())).ToString();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        /// <summary>
        /// A cleared date is replaced with 1900-01-01, so later code never reads a null write date.
        /// </summary>
        private void dtpwritedate_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            if (this.dtpwritedate.EditValue == null)
            {
                this.dtpwritedate.EditValue = new DateTime(1900, 1, 1);
            }

            // Keeps every row's dealdate equal to the write date for "02" to "04", as RefreshSheet
            // does on load.
            if (m_sETaxType == "02" || m_sETaxType == "03" || m_sETaxType == "04")
            {
                foreach (DataRow dr in m_dtTable.Rows)
                {
                    dr["dealdate"] = this.dtpwritedate.EditValue;
                }
            }
        }

        /// <summary>
        /// Only return of goods ("03") may add lines. Other codes ignore the button.
        /// </summary>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            if (this.m_sETaxType != "03")
            {
                return;
            }

            int i = this.m_dtTable.Rows.Count;

            // The new row copies every header value from the first row, so it stays consistent
            // with AssignData's header.
            DataRow dr_first = this.m_dtTable.Rows[0];

            DataRow dr = m_dtTable.NewRow();

            dr["midx"] = dr_first["midx"];
            dr["pubcode"] = dr_first["pubcode"];
            dr["writedate"] = dr_first["writedate"];
            dr["changereason"] = dr_first["changereason"];
            dr["changebillappv"] = dr_first["changebillappv"];
            dr["changebilldate"] = dr_first["changebilldate"];
            dr["tax_type"] = dr_first["tax_type"];
            dr["tax_type_real"] = dr_first["tax_type_real"];
            dr["recved_yn"] = dr_first["recved_yn"];
            dr["remarks_m"] = dr_first["remarks_m"];
            dr["sup_amt_sum"] = dr_first["sup_amt_sum"];
            dr["vat_sum"] = dr_first["vat_sum"];
            dr["apptaxcode"] = dr_first["apptaxcode"];
            dr["changereason"] = dr_first["changereason"];

            dr["o_comp_sn"] = dr_first["o_comp_sn"];
            dr["o_sub_comp_sn"] = dr_first["o_sub_comp_sn"];
            dr["o_ceo_name"] = dr_first["o_ceo_name"];
            dr["o_comp_name"] = dr_first["o_comp_name"];
            dr["o_biz_status"] = dr_first["o_biz_status"];
            dr["o_biz_item"] = dr_first["o_biz_item"];
            dr["o_addr"] = dr_first["o_addr"];
            dr["o_tax_charge_name"] = dr_first["o_tax_charge_name"];
            dr["o_tax_charge_hpno"] = dr_first["o_tax_charge_hpno"];
            dr["o_tax_charge_email"] = dr_first["o_tax_charge_email"];

            dr["c_comp_sn"] = dr_first["c_comp_sn"];
            dr["c_sub_comp"] = dr_first["c_sub_comp"];
            dr["c_ceo_name"] = dr_first["c_ceo_name"];
            dr["c_comp_name"] = dr_first["c_comp_name"];
            dr["c_biz_status"] = dr_first["c_biz_status"];
            dr["c_biz_item"] = dr_first["c_biz_item"].ToString();

            dr["c_addr"] = dr_first["c_addr"];
            dr["c_tax_charge_name"] = dr_first["c_tax_charge_name"];
            dr["c_tax_charge_hpno"] = dr_first["c_tax_charge_hpno"];
            dr["c_tax_charge_email"] = dr_first["c_tax_charge_email"];
            dr["c_tax_charge_name2"] = dr_first["c_tax_charge_name2"];
            dr["c_tax_charge_hpno2"] = dr_first["c_tax_charge_hpno2"];
            dr["c_tax_charge_email2"] = dr_first["c_tax_charge_email2"];

            // The new seq is the row count plus one, so with 2 rows the new line gets seq 3.
            dr["seq"] = i + 1;
            dr["dealdate"] = dr_first["dealdate"];

            // Item fields start blank and amounts at 0. IsValidInPut blocks issuing until an item
            // name is entered.
            dr["pname"] = "";
            dr["pnorm"] = "";
            dr["unit"] = "";
            dr["qty"] = 0;
            dr["price"] = 0;
            dr["sup_amt"] = 0;
            dr["vat"] = 0;
            dr["remarks_d"] = "";

            m_dtTable.Rows.Add(dr);
            // Accepting the new row keeps it from counting as Modified, which matters little for
            // "03" because that code skips the modified check.
            dr.AcceptChanges();
        }

        /// <summary>
        /// Only "03" may delete lines. The last row in table order is removed by its seq, and one
        /// row must always remain.
        /// </summary>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            if (this.m_sETaxType != "03")
            {
                return;
            }

            if (m_dtTable.Rows.Count == 1)
            {
                MessageBox.Show("더이상 행을 삭제 할 수 없습니다.", Properties.Resources.Str01055);
                return;
            }

            int _iRowSeq = int.Parse(m_dtTable.Rows[m_dtTable.Rows.Count - 1]["seq"].ToString());
            GVar.Db.DataRowDelete(m_dtTable, _iRowSeq);
        }

        /// <summary>
        /// Per-cell checks. An item name is always required. For "03", quantity, supply amount and
        /// VAT must be zero or negative, and price zero or positive. A failure hides the editor,
        /// and with Enter keeps focus on the cell.
        /// </summary>
        private void GridColumn_Validate(object sender, GridCellValidationEventArgs e)
        {
            bool bTrial = true;

            string _sValue = string.Empty;
            _sValue = e.Value == null ? string.Empty : e.Value.ToString();

            switch (e.Column.FieldName)
            {
                case "pname":
                    {
                        if (_sValue == "")
                        {
                            MessageBox.Show("품목/규격에 공백을 입력 할 수 없습니다.", Properties.Resources.Str01055);
                            bTrial = false;
                        }
                    }
                    break;
                case "qty":
                    {
                        if (m_sETaxType == "03")
                        {
                            if (double.Parse(_sValue) > 0)
                            {
                                MessageBox.Show("수량은 (-) 수량만 가능합니다.", Properties.Resources.Str01055);
                                bTrial = false;
                            }
                        }
                    }
                    break;
                case "price":
                    {
                        if (m_sETaxType == "03")
                        {
                            if (double.Parse(_sValue) < 0)
                            {
                                MessageBox.Show("단가는 (+) 금액만 가능합니다.", Properties.Resources.Str01055);
                                bTrial = false;
                            }
                        }
                    }
                    break;
                case "sup_amt":
                    {
                        if (m_sETaxType == "03")
                        {
                            if (double.Parse(_sValue) > 0)
                            {
                                MessageBox.Show("공급가액은 (-) 금액만 가능합니다.", Properties.Resources.Str01055);
                                bTrial = false;
                            }
                        }
                    }
                    break;
                case "vat":
                    {
                        if (m_sETaxType == "03")
                        {
                            if (double.Parse(_sValue) > 0)
                            {
                                MessageBox.Show("부가세는 (-) 금액만 가능합니다.", Properties.Resources.Str01055);
                                bTrial = false;
                            }
                        }
                    }
                    break;
            }

            if (!bTrial)
            {
                dataGrid1.View.HideEditor();

                if (dataGrid1.IsEnterKeyPressed)
                {
                    dataGrid1.StayCurrentCell(e);
                }
            }
        }

        /// <summary>
        /// With a single row the grid opens its editor as soon as it gains focus, unless an editor
        /// is already active.
        /// </summary>
        private void dataview_GotFocus(object sender, RoutedEventArgs e)
        {
            if (m_dtTable != null)
            {
                if (m_dtTable.Rows.Count == 1)
                {
                    if (this.dataview.ActiveEditor == null)
                    {
                        this.dataview.ShowEditor();
                    }
                }
            }
        }

        /// <summary>
        /// SelectAll is queued on the dispatcher so it runs after the editor has finished showing
        /// and loading its value.
        /// </summary>
        private void dataview_ShownEditor(object sender, EditorEventArgs e)
        {
            DataRowView row = (DataRowView)e.Row;

            Dispatcher.BeginInvoke(new Action(
            delegate ()
            {
                e.Editor.SelectAll();
            }));
        }

        /// <summary>
        /// After a successful customer pick, loads that customer's details into the buyer fields.
        /// AssignData later copies them into every row.
        /// </summary>
        private void fbCustomer_AfterFind(object sender, bool succ)
        {
            if (!succ)
                return;
                        
            DataRow dr = null;
            String ms_code = string.Empty;

            // Backslashes and single quotes are doubled because the code is placed inside a quoted
            // SQL literal.
            string sCode = string.Format("{0}", fbCustomer.Code).Replace("\\", "\\\\").Replace("'", "''");

            // The address joins the main and detail parts, and the registration number comes back
            // without hyphens.
            ms_code = "SELECT a.code, a.comp_name, a.ceo_name, a.sub_comp_sn, CONCAT(a.addr_m, a.addr_d) as addr" +
                      ", a.biz_status, a.biz_item, a.tax_charge_email, a.tax_charge_email2, REPLACE(a.comp_sn, '-', '') AS comp_sn" +
                      " FROM customers AS a";
            ms_code = ms_code + string.Format(" WHERE a.code = '{0}'", sCode);

            dr = GVar.Db.GetDataRow(ms_code);
            // If no customer matches the code, the buyer fields keep their earlier values.
            if (dr != null && dr.Table.Rows.Count > 0)
            {                
                this.txt_c_comp_sn.Text = dr["comp_sn"].ToString();
                this.fbCustomer.SetTextCode(-1, dr["comp_name"].ToString());
                this.txt_c_ceo_name.Text = dr["ceo_name"].ToString();
                this.txt_c_sub_comp_sn.Text = dr["sub_comp_sn"].ToString();
                this.txt_c_addr.Text = dr["addr"].ToString();
                this.txt_c_biz_status.Text = dr["biz_status"].ToString();
                this.txt_c_biz_item.Text = dr["biz_item"].ToString();
                this.txt_c_tax_charge_email.Text = dr["tax_charge_email"].ToString();
                this.txt_c_tax_charge_email2.Text = dr["tax_charge_email2"].ToString();
            }
        }

    }
}

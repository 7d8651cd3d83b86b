/*
 * Lets the user confirm or type the manufacture date, expiry date, lot number and serial number
 * for one UDI-DI, then joins them into a GS1-style application-identifier string in resultUDI. The
 * constructor only stores the incoming values. Window_Loaded then runs LoadDataTable, RefreshData
 * and InitControl in that order; the last two read the table the first one fills. The caller must
 * set the public arrays m_alotno and m_aitemseq before the window loads if it wants the candidate
 * combo box. Saving runs AssignData, then IsValid, then builds the string. A true DialogResult
 * tells the caller to read resultUDI.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using MjLib;
using MjWpfControls;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// RenlevikUdiDirectSaveWindow.xaml 에 대한 상호 작용 논리
    /// (GMedi - Renlevik 프로젝트와 연계된 UDI 코드 입력 화면)
    /// </summary>
    public partial class RenlevikUdiDirectSaveWindow : Window
    {
        /// <summary>
        /// (GMedi)기본 자료구조
        /// </summary>
        private SaleDetTable m_dbObject;
        /// <summary>
        /// Holds the product_m rows for the UDI-DI plus four added text columns; only row 0 is ever
        /// read or written.
        /// </summary>
        private DataTable m_dtTable;
        private IConfigManager m_cfgForm;

        /// <summary>
        ///  (GMedi)바코드 인식 추가
        /// </summary>
        private String m_sUdi_di;
        /// <summary>
        /// Public output read by the caller after a true DialogResult. The result* fields below are
        /// set only for non-empty inputs, so a skipped field keeps its earlier value, which is null
        /// for a new window.
        /// </summary>
        public String resultUDI;
        private String resultlotno;
        private String resultitemseq;
        private String resultmanufym;
        private String resulttimelimit;

        /// <summary>
        /// Initial values from the constructor; RefreshData copies them into the text boxes
        /// unchanged.
        /// </summary>
        private string m_Manufym;
        private string m_Timelimit;
        private string m_Lotno;
        private string m_Itemseq; 
        /// <summary>
        /// Parallel candidate arrays indexed like the combo entries; m_aitemseq must be at least as
        /// long as m_alotno, because InitControl and cmbBarcode_SelectionChanged index both with
        /// the same i.
        /// </summary>
        public string[] m_alotno;
        public string[] m_aitemseq;
        public string[] m_aresult;
        public ModRenlevik m_modmdeq;
        


        /// <summary>
        /// (GMedi-Renlevik) 정/매입 여부 선택 
        /// </summary>
        public BizMode BizType { get; set; }
        
        /// <summary>
        /// No query or control setup happens here; everything that touches the database or the text
        /// boxes waits for Window_Loaded.
        /// </summary>
        public RenlevikUdiDirectSaveWindow(String _UDI_DI, string _Manufym, string _Timelimit, string _Lotno, string _Itemseq)
        {
            InitializeComponent();
            m_dbObject = new SaleDetTable(GVar.Db, this.BizType);
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);

            m_sUdi_di = _UDI_DI;

            m_Manufym = _Manufym;
            m_Timelimit = _Timelimit;
            m_Lotno = _Lotno;
            m_Itemseq = _Itemseq;

            this.m_modmdeq = ModRenlevik.Instance;
            
        }



        /// <summary>
        /// Any step returning false closes the window before later steps run, so InitControl never
        /// sees an unloaded table.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, this.m_cfgForm))
            {
                Close();
                return;
            }

            if (!LoadDataTable())
            {
                Close();
                return;
            }
            

            if (!RefreshData())
            {
                Close();
                return;
            }
            InitControl();
            txtLotno.Focus();
            
        }

        private void InitControl()
        {
            // The combo box is enabled only with two or more candidates; with null or a single
            // entry the text boxes keep the constructor values.
            if (m_alotno != null && m_alotno.Length > 1)
            {
                cmbBarcode.IsEnabled = true;
                List<KeyValuePair<int, String>> lotnoList = new List<KeyValuePair<int, String>>();
                m_aresult = new String[m_alotno.Length];

                for (int i = 0; i < m_aresult.Length; i++)
                {
                    // Candidates use the order (01)(10)(21)(11)(17). For example, UDI-DI
                    // "12345678901234", lot "A1", empty serial, manufym "240101" and empty
                    // timelimit give "(01)12345678901234(10)A1(11)240101".
                    m_aresult[i] = "(01)" + m_sUdi_di;
                    if (!m_alotno[i].ToString().Equals(""))
                    {
                        m_aresult[i] += "(10)" + m_alotno[i].ToString();
                    }
                    if (!m_aitemseq[i].ToString().Equals(""))
                    {
                        m_aresult[i] += "(21)" + m_aitemseq[i].ToString();
                    }
                    // Manufacture and expiry dates come from the shared ModRenlevik instance, so every
                    // candidate carries the same two dates.
                    if (!m_modmdeq.m_manufym.ToString().Equals(""))
                    {
                        m_aresult[i] += "(11)" + m_modmdeq.m_manufym;
                    }
                    if (!m_modmdeq.m_timelimit.ToString().Equals(""))
                    {
                        m_aresult[i] += "(17)" + m_modmdeq.m_timelimit;
                    }
                }
                // The key is the array index, so the combo's SelectedIndex points straight back
                // into m_alotno and m_aitemseq.
                for (int i = 0; i < m_aresult.Length; i++)
                {
                    lotnoList.Add(new KeyValuePair<int, String>(i, m_aresult[i]));
                }

                this.cmbBarcode.ItemsSource = lotnoList;
            }
            else
            {
                cmbBarcode.IsEnabled = false;
            }
        }

        /// <summary>
        /// The close prompt applies only when the window was not closed through a successful save.
        /// The text boxes are first copied into row 0, and the user is asked only if that row's
        /// state is Modified; answering No cancels the close, and WindowClosingCommon is then
        /// skipped.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (this.DialogResult != true)
            {
                if (this.AssignData())
                {
                    if (this.m_dtTable.Rows[0].RowState == DataRowState.Modified)
                    {
                        if (MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, Properties.Resources.Str04011
                            ) == MessageBoxResult.No)
                        {
                            e.Cancel = true;
                            return;
                        }
                    }
                }
            }

            GMod.WindowClosingCommon(this, this.m_cfgForm);
        }

        /// <summary>
        /// F2 without modifiers acts as a click on the save button.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(this.btnSave);
                e.Handled = true;
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Single quotes in the UDI-DI are doubled before it is put inside the SQL literal, so O'x
        /// becomes O''x. This returns false only when GetDataTable returns null; an empty result
        /// still returns true and is rejected in RefreshData.
        /// </summary>
        private bool LoadDataTable()
        {
            //UDI_DI + 제조연원일 + 유통기한 + 로트번호 + 일련번호 정보가 해당
            string sql = string.Empty;
            sql =
@"SELECT p.code1, p.name, p.udi_di, p.uselotno, p.useitemseq, p.usemanufym, p.usetimelimit FROM product_m AS p WHERE udi_di = '" + (m_sUdi_di ?? string.Empty).Replace("'", "''") + @"'";

            m_dtTable = GVar.Db.GetDataTable(sql, true, false);
            if (m_dtTable == null)
                return false;
            // The four added columns hold the user's inputs for AssignData; they are typed as
            // strings with an empty default.
            DataColumn field = new DataColumn("lotno", typeof(String));
            field.DefaultValue = "";
            this.m_dtTable.Columns.Add(field);            
            field = new DataColumn("itemseq", typeof(String));
            field.DefaultValue = "";
            this.m_dtTable.Columns.Add(field);
            field = new DataColumn("manufym", typeof(String));
            field.DefaultValue = "";
            this.m_dtTable.Columns.Add(field);
            field = new DataColumn("timelimit", typeof(String));
            field.DefaultValue = "";
            this.m_dtTable.Columns.Add(field);


            return true;
        }



        private bool RefreshData()
        {
            // An empty result means the UDI-DI is not registered, so the window is not shown.
            if (m_dtTable.Rows.Count == 0)
                return false;
            DataRow row = m_dtTable.Rows[0];

            /*
             * (GMedi)바코드 인식 추가 
             * 
             * 조회가 안됐을시 validation 체크를 해서 창을 자동으로 닫아줌 
             */
            if (row["code1"].ToString().Equals("000000"))
            {
                DialogResult = false;
            }

            txtpcode.Text = row["code1"].ToString();
            txtpname.Text = row["name"].ToString();
            txtUDIDI.Text = row["udi_di"].ToString();

            txtManufym.Text = m_Manufym;
            txtTimelimit.Text = m_Timelimit;
            txtLotno.Text = m_Lotno;
            txtItemseq.Text = m_Itemseq;



            // Only BizMode.BUY gets the buy background; every other mode gets the sale background.
            if (this.BizType == BizMode.BUY)
            {
                ControlsUtil.SetDocumentPanelBackground(this.backPanel, BizMode.BUY, true);
            }
            else
            {
                ControlsUtil.SetDocumentPanelBackground(this.backPanel, BizMode.SALE, true);
            }

            


            return true;
        }

        /// <summary>
        /// Copies the four text boxes into row 0 through ChangedAssign. Returning false when there
        /// is no row makes both btnSave_Click and Window_Closing skip their remaining work.
        /// </summary>
        private bool AssignData()
        {
            if (m_dtTable == null || m_dtTable.Rows.Count == 0)
                return false;
            DataRow row = m_dtTable.Rows[0];

            // ** controls data assign **
            TableBase.ChangedAssign(row, "manufym", txtManufym.Text);
            TableBase.ChangedAssign(row, "timelimit", txtTimelimit.Text);
            TableBase.ChangedAssign(row, "lotno", txtLotno.Text);
            TableBase.ChangedAssign(row, "itemseq", txtItemseq.Text);

            return true;
        }

        /// <summary>
        /// Focusing the button first takes focus away from the text box being edited before its
        /// Text is read.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (!this.btnSave.IsFocused) this.btnSave.Focus();

            if (!AssignData())
            {
                return;
            }

            if (!IsValid())
            {
                return;
            }

            // The saved string uses the order (01)(11)(17)(10)(21), unlike the combo candidates.
            // For example, UDI-DI "12345678901234", manufym "240101" and lot "A1" give
            // "(01)12345678901234(11)240101(10)A1".
            resultUDI = "(01)" + txtUDIDI.Text;
            if (!txtManufym.Text.Equals(""))
            {
                resultUDI += "(11)" + txtManufym.Text;
                resultmanufym = txtManufym.Text;
            }
            if (!txtTimelimit.Text.Equals(""))
            {
                resultUDI += "(17)" + txtTimelimit.Text;
                resulttimelimit = txtTimelimit.Text;
            }
            if (!txtLotno.Text.Equals(""))
            {
                resultUDI += "(10)" + txtLotno.Text;
                resultlotno = txtLotno.Text;
            }
            if (!txtItemseq.Text.Equals(""))
            {
                resultUDI += "(21)" + txtItemseq.Text;
                resultitemseq = txtItemseq.Text;
            }



            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, Owner, false, 1000);

            // A true DialogResult closes the dialog and also makes Window_Closing skip its
            // unsaved-changes prompt.
            DialogResult = true;
        }
        /// <summary>
        /// Each block runs only when the product's matching use flag is "1". A later failing check
        /// overwrites resultmsg and fieldName, so the message and the focused control belong to the
        /// last failing field in the order manufym, timelimit, lotno, itemseq.
        /// </summary>
        private bool IsValid()
        {
            string resultmsg = string.Empty;
            string fieldName = string.Empty;
            bool result = true;
            int parsed;
            if (this.m_dtTable.Rows[0]["usemanufym"].ToString().Equals("1"))
            {
                // Dates are checked as six characters YYMMDD. For "240115", Substring(2,2) gives
                // "01" (a month from 1 to 12) and Substring(4,2) gives "15" (a day from 1 to 31),
                // so it passes; "241301" fails on month 13. A four-character value gets its own
                // message, and any other length other than six gets the generic one.
                if (txtManufym.Text.Length == 4)
                {
                    resultmsg = "제조연월이 양식에 맞지 않습니다.\n\r일자정보가없을 경우 00으로 입력해주세요.";
                    fieldName = "manufym";
                    result = false;
                }
                else if (txtManufym.Text.Length != 6)
                {
                    resultmsg = "제조연월이 양식에 맞지 않습니다. 정말 입력하시겠습니까?";
                    fieldName = "manufym";
                    result = false;
                }
                else if (!int.TryParse(txtManufym.Text.Substring(2, 2), out parsed) || parsed > 12 || txtManufym.Text.Substring(2, 2).Equals("00"))
                {
                    resultmsg = "제조연월이 양식에 맞지 않습니다. 정말 입력하시겠습니까?";
                    fieldName = "manufym";
                    result = false;
                }
                else if (!int.TryParse(txtManufym.Text.Substring(4, 2), out parsed) || parsed > 31 || txtManufym.Text.Substring(4, 2).Equals("00"))
                {
                    resultmsg = "제조연월이 양식에 맞지 않습니다. 정말 입력하시겠습니까?";
                    fieldName = "manufym";
                    result = false;
                }

            }

            if (this.m_dtTable.Rows[0]["usetimelimit"].ToString().Equals("1"))
            {
                if (txtTimelimit.Text.Length == 4)
                {
                    resultmsg = "사용기한이 양식에 맞지 않습니다.\n\r일자정보가없을 경우 00으로 입력해주세요.";
                    fieldName = "timelimit";
                    result = false;
                }
                else if (txtTimelimit.Text.Length != 6)
                {
                    resultmsg = "사용기한이 양식에 맞지 않습니다. 정말 입력하시겠습니까?";
                    fieldName = "timelimit";
                    result = false;
                }
                else if (!int.TryParse(txtTimelimit.Text.Substring(2, 2), out parsed) || parsed > 12 || txtTimelimit.Text.Substring(2, 2).Equals("00"))
                {
                    resultmsg = "사용기한이 양식에 맞지 않습니다. 정말 입력하시겠습니까?";
                    fieldName = "timelimit";
                    result = false;
                }
                else if (!int.TryParse(txtTimelimit.Text.Substring(4, 2), out parsed) || parsed > 31 || txtTimelimit.Text.Substring(4, 2).Equals("00"))
                {
                    resultmsg = "사용기한이 양식에 맞지 않습니다. 정말 입력하시겠습니까?";
                    fieldName = "timelimit";
                    result = false;
                }
            }

            if (this.m_dtTable.Rows[0]["uselotno"].ToString().Equals("1"))
            {
                // Lot and serial numbers are checked only for a length over 20 characters.
                if (txtLotno.Text.Length > 20)
                {
                    resultmsg = "로트번호가 양식에 맞지 않습니다.정말 입력하시겠습니까?";
                    fieldName = "lotno";
                    result = false;
                }
            }

            if (this.m_dtTable.Rows[0]["useitemseq"].ToString().Equals("1"))
            {
                if (txtItemseq.Text.Length > 20)
                {
                    resultmsg = "일련번호가 양식에 맞지 않습니다.정말 입력하시겠습니까?";
                    fieldName = "itemseq";
                    result = false;
                }
            }
            // On failure the offending control gets focus. When m_dbObject.LastInvalidErrMessage
            // is non-empty, the user may accept the value with Yes (returns true) or reject it
            // with No. When it is empty, the value is rejected without asking.
            if (!result)
            {
                Control ctl = ControlsUtil.GetControlByFieldName(fieldName, this);
                if (ctl != null && ctl.Focusable)
                    ctl.Focus();

                // 메세지 Yes, No 표시
                if (this.m_dbObject.LastInvalidErrMessage != string.Empty)
                {
                    if (MsgBox.ShowYesNo(this, resultmsg, Properties.Resources.Str04011
                        ) == MessageBoxResult.No)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return true; // 맞는경우 true
            }
        }

        /// <summary>
        /// The selected index picks the lot and serial from the parallel arrays, while both dates
        /// come from the shared ModRenlevik instance whatever the index is. Only enabled text boxes
        /// are overwritten.
        /// </summary>
        private void cmbBarcode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.txtLotno.IsEnabled)
                this.txtLotno.Text = this.m_alotno[this.cmbBarcode.SelectedIndex];
            if (this.txtItemseq.IsEnabled)
                this.txtItemseq.Text = this.m_aitemseq[this.cmbBarcode.SelectedIndex];
            if (this.txtManufym.IsEnabled)
                this.txtManufym.Text = m_modmdeq.m_manufym;
            if (this.txtTimelimit.IsEnabled)
                this.txtTimelimit.Text = m_modmdeq.m_timelimit;
        }  
    }
}

// CustomersBeginPointSaveWindow: 거래처의 포인트를 적립(+)하거나 차감(-)한다 — 포인트 적립내역(point_edit)에 한 줄을
// 넣고 거래처의 현재 포인트를 그만큼 바꾼다 (PointEditTable.InsertRow). 한 거래처(Code) 또는 거래처 목록(m_Grid)에서
// 고른 거래처마다 같은 적립/차감을 넣는다.
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using J3Main.DbObject;

namespace J3Main
{
    public partial class CustomersBeginPointSaveWindow : Window
    {
        /// <summary>
        /// User settings for this window, looked up by the class name and handed to
        /// WindowLoadedCommon on load and WindowClosingCommon on close.
        /// </summary>
        private readonly IConfigManager m_cfgForm;
        private readonly SaveMode m_saveMode;

        /// <summary>
        /// The single customer to credit or debit; it is read only when m_Grid is null.
        /// </summary>
        public string Code { get; set; }
        /// <summary>여러 거래처에 넣을 때: 고른 행(code, comp_name)이 있는 거래처 목록</summary>
        public MjDataGrid m_Grid;

        public CustomersBeginPointSaveWindow(SaveMode _saveMode)
        {
            InitializeComponent();
            m_saveMode = _saveMode;
            m_cfgForm = GMod.GetUserConfig(GetType().Name);
        }

        /// <summary>
        /// A set m_Grid takes precedence: its selected rows give the codes, and zero selected rows
        /// give an empty list. With neither a grid nor a Code, the list is empty.
        /// </summary>
        private List<string> TargetCodes()
        {
            var codes = new List<string>();
            if (m_Grid != null)
                foreach (DataRowView drv in m_Grid.SelectedItems) codes.Add(drv["code"].ToString());
            else if (!string.IsNullOrEmpty(Code))
                codes.Add(Code);
            return codes;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm)) { Close(); return; }

            List<string> codes = TargetCodes();
            // With one target the label shows its comp_name. long.Parse throws if that code isn't
            // numeric. Any other count, including 0, shows the count, e.g. "3건".
            if (codes.Count == 1)
                labCustomer.Content = GVar.Db.ExecuteScalar("SELECT comp_name FROM customers WHERE code = " + long.Parse(codes[0]));
            else
                labCustomer.Content = codes.Count + "건";
            dtpDealdate.SelectedDate = DateTime.Today;
            txtPoint.Focus();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            double dPoint;
            // Commas are stripped first, so "1,500" parses as 1500. Zero and unparseable text are
            // rejected, while a negative value passes and is stored as a deduction.
            if (!double.TryParse(txtPoint.Text.Replace(",", ""), out dPoint) || dPoint == 0)
            {
                MessageBox.Show(Properties.Resources.Str01645, Properties.Resources.Str01055);
                txtPoint.Focus();
                return;
            }
            if (dtpDealdate.SelectedDate == null)
            {
                MessageBox.Show(Properties.Resources.Str01646, Properties.Resources.Str01055);
                return;
            }

            var dbObject = new PointEditTable(GVar.Db);
            var dt = new DataTable();
            // Every column is typed object and nidx is never set, so it stays DBNull for InsertRow
            // to handle.
            foreach (string col in new[] { "nidx", "code", "ccode", "ocode", "dealdate", "point", "remarks", "data_creator", "data_updater" })
                dt.Columns.Add(col, typeof(object));

            foreach (string code in TargetCodes())
            {
                DataRow dr = dt.NewRow();
                // Both code and ccode get the customer code.
                dr["code"] = code;
                dr["ccode"] = code;
                dr["ocode"] = GVar.LoginUser.OfficeCode;
                dr["dealdate"] = dtpDealdate.SelectedDate.Value.ToString("yyyy-MM-dd");
                dr["point"] = dPoint;
                dr["remarks"] = txtRemarks.Text;
                dr["data_creator"] = GVar.LoginUser.UserCode;
                dr["data_updater"] = GVar.LoginUser.UserCode;
                dt.Rows.Add(dr);

                // Each row is inserted as soon as it is built. The first failure stops the loop,
                // and codes already inserted stay saved.
                if (!dbObject.InsertRow(dr))
                {
                    MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                    return;
                }
            }

            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, Owner);
            // Setting DialogResult closes the dialog and reports success to the caller.
            DialogResult = true;
        }
    }
}

// CustomersBeginPointMutilSaveWindow: 거래처의 기초 포인트(customer_begin_balance.begin_pt, yyyymm 0)를 고친다. 현재
// 포인트(customers.cur_pt)도 기초가 바뀐 만큼 바뀐다. 한 거래처(Code) 또는 목록(m_Grid)에서 고른 거래처들에 같은 값을
// 넣고, 저장한 거래처 코드(여럿이면 쉼표로)를 CallerHandler로 알린다.
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Windows;
using MjLib;
using MjWpfControls;
using MjWpfForms;

namespace J3Main
{
    public partial class CustomersBeginPointMutilSaveWindow : Window
    {
        private readonly IConfigManager m_cfgForm;

        public string Code { get; set; }
        public MjDataGrid m_Grid;
        public SaveWindowDelegate CallerHandler { private get; set; }

        public CustomersBeginPointMutilSaveWindow()
        {
            InitializeComponent();
            m_cfgForm = GMod.GetUserConfig(GetType().Name);
        }

        /// <summary>
        /// Builds the list of customer codes to act on. When m_Grid is set, the codes come from its
        /// selected rows' "code" column and Code is ignored. If neither m_Grid nor Code is given,
        /// the list is empty.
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
            // Only a single target loads its name and current opening points. long.Parse throws on
            // a non-numeric code. If the customer has no yyyymm 0 balance row, the inner join
            // returns nothing and both fields stay as they are.
            if (codes.Count == 1)
            {
                DataRow dr = GVar.Db.GetDataRow("SELECT a.comp_name, b.begin_pt FROM customers AS a INNER JOIN customer_begin_balance AS b ON (a.code = b.ccode AND b.yyyymm = 0) WHERE a.code = " + long.Parse(codes[0]));
                if (dr != null)
                {
                    labCustomer.Content = dr["comp_name"].ToString();
                    txtBeginPt.Text = dr["begin_pt"].ToString();
                }
            }
            else
            {
                // With several targets, or none, only the count is shown: three selected rows give
                // "3건" and an empty list gives "0건".
                labCustomer.Content = codes.Count + "건";
            }
            txtBeginPt.Focus();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            double dBeginPt;
            // Thousands separators are removed before parsing, so "1,500" is read as 1500.
            if (!double.TryParse(txtBeginPt.Text.Replace(",", ""), out dBeginPt))
            {
                MessageBox.Show(Properties.Resources.Str01645, Properties.Resources.Str01055);
                txtBeginPt.Focus();
                return;
            }

            List<string> codes = TargetCodes();
            foreach (string code in codes)
            {
                // Both statements share one parameter array. The cur_pt update must run first
                // because it reads the old begin_pt. For example, an old begin_pt of 100, a new
                // value of 150 and a cur_pt of 400 make cur_pt 450.
                DbParameter[] param = new DbParameter[] { GVar.Db.CreateDbParameter("@pt", dBeginPt), GVar.Db.CreateDbParameter("@ccode", long.Parse(code)),
                    GVar.Db.CreateDbParameter("@user", GVar.LoginUser.UserCode) };
                // 현재 포인트는 기초가 바뀐 만큼 (먼저, 바뀌기 전 기초로 계산한다)
                if (GVar.Db.ExecuteNonQuery("UPDATE customers AS a INNER JOIN customer_begin_balance AS b ON (a.code = b.ccode AND b.yyyymm = 0)"
                    + " SET a.cur_pt = a.cur_pt + (@pt - b.begin_pt), a.data_updated = a.data_updated WHERE a.code = @ccode", param) < 0
                    || GVar.Db.ExecuteNonQuery("UPDATE customer_begin_balance SET begin_pt = @pt, data_updater = @user WHERE ccode = @ccode AND yyyymm = 0", param) < 0)
                {
                    // A failure stops the loop, but customers already processed keep their
                    // changes, and the caller is not notified.
                    MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                    return;
                }
            }

            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, Owner);
            if (CallerHandler != null)
                CallerHandler(string.Join(",", codes.ToArray()), SaveMode.EDIT);
            DialogResult = true;
        }
    }
}

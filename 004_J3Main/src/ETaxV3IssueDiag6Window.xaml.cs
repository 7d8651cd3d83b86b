// ETaxV3IssueDiag6Window: 여러 건을 발행할 때 보내지 않는(pubyn 0) 계산서를 사유(msg)와 함께 보여 준다.
// _dtInvoices[i]는 i번째 계산서 자료, _dtResult의 각 행(num, msg, question, pubyn)은 같은 번호의 검사 결과.
using System.Data;
using System.Windows;

namespace J3Main
{
    public partial class ETaxV3IssueDiag6Window : Window
    {
        private DataTable[] m_dtInvoices;
        private DataTable m_dtResult;

        public ETaxV3IssueDiag6Window(DataTable[] _dtInvoices, DataTable _dtResult)
        {
            InitializeComponent();

            m_dtInvoices = _dtInvoices;
            m_dtResult = _dtResult;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("num", typeof(int));
            dt.Columns.Add("c_comp_sn", typeof(string));
            dt.Columns.Add("c_comp_name", typeof(string));
            dt.Columns.Add("sup_amt_sum", typeof(string));
            dt.Columns.Add("msg", typeof(string));

            foreach (DataRow dr in m_dtResult.Rows)
            {
                if (GMod.ConvertToInt(dr["pubyn"]) != 0) continue;

                int iNum = GMod.ConvertToInt(dr["num"]);
                DataRow drNew = dt.NewRow();
                drNew["num"] = iNum + 1;
                drNew["msg"] = dr["msg"].ToString();

                DataTable dtInvoice = iNum < m_dtInvoices.Length ? m_dtInvoices[iNum] : null;
                if (dtInvoice != null && dtInvoice.Rows.Count > 0)
                {
                    DataRow drInvoice = dtInvoice.Rows[0];
                    if (dtInvoice.Columns.Contains("c_comp_sn")) drNew["c_comp_sn"] = drInvoice["c_comp_sn"].ToString();
                    if (dtInvoice.Columns.Contains("c_comp_name")) drNew["c_comp_name"] = drInvoice["c_comp_name"].ToString();
                    if (dtInvoice.Columns.Contains("sup_amt_sum")) drNew["sup_amt_sum"] = drInvoice["sup_amt_sum"].ToString();
                }
                dt.Rows.Add(drNew);
            }

            dataGrid1.ItemsSource = dt;
        }
    }
}

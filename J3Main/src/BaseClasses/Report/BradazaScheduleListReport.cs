/*
 * Builds a landscape A4 list report from a DataTable. The constructor stores the settings
 * dictionary and copies the table, adding a "hiddenTitle" column that holds a check mark for
 * hidden rows. It then sizes the detail row and its font from two dictionary entries, fills the
 * header and footer labels, and binds the four detail cells to the copied table's columns. The
 * public setters can overwrite those labels afterwards.
 */
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using DevExpress.XtraReports.UI;

namespace J3Main.BaseClasses.Report
{
    public partial class BradazaScheduleListReport : DevExpress.XtraReports.UI.XtraReport
    {
        System.Data.DataTable m_dtTable;
        Dictionary<string, object> m_Items;

        #region 생성자 
        public BradazaScheduleListReport(object dataSourceMst, string centerText, string officeName, string date, Dictionary<string, object> Items)
        {
            InitializeComponent();

            m_Items = Items;
            SetReportData(dataSourceMst); //데이터 요청
    
            // Both settings must be present in Items and parse as floats, or the constructor
            // throws before any header text is set.
            xrTable_D.HeightF = (float)(float.Parse(m_Items["스케줄관리_목록조회인쇄줄높이"].ToString()));

            foreach (XRTableCell cell in xrTableRow_D.Cells) // data
            {
                cell.Font = new Font("맑은 고딕", (float)(float.Parse(m_Items["스케줄관리_목록조회인쇄폰트크기"].ToString())));
            }

            SetPageHeader(centerText,officeName, date);
            SetDetail();
        }
        #endregion

        #region 상세 값 할당 
        private void SetDetail()
        {
            // This must run after SetReportData, because the bindings below need m_dtTable and its
            // added hiddenTitle column.
            this.DataSource = m_dtTable;

            d_seq.DataBindings.Add("Text", this.DataSource, "seq");
            d_hidden.DataBindings.Add("Text", this.DataSource, "hiddenTitle");
            d_type.DataBindings.Add("Text", this.DataSource, "type");
            d_subject.DataBindings.Add("Text", this.DataSource, "subject");
        }
        #endregion

        #region 데이터 할당
        private void SetReportData(object dataSourceMst)
        {
            System.Data.DataTable dtTable = (System.Data.DataTable)dataSourceMst;
            // The copy gets the extra column and the edits, so the caller's table is left
            // unchanged.
            m_dtTable = dtTable.Copy();
            m_dtTable.Columns.Add("hiddenTitle");
            m_dtTable.PrimaryKey = null;
            for (int i = 0; i < m_dtTable.Rows.Count; i++)
            {
                DataRow dr = m_dtTable.Rows[i];
                // The value is compared as text with "True", so a boolean true gets the mark,
                // while false, DBNull or any other text leaves the cell empty.
                if (m_dtTable.Rows[i]["hidden"].ToString() == true.ToString())
                {
                    dr["hiddenTitle"] = "✓";
                }
                else
                {
                    dr["hiddenTitle"] = string.Empty;
                }
                m_dtTable.AcceptChanges();
            }
        }
        #endregion

        #region 페이지 헤더 바인드
        private void SetPageHeader(string centerText, string officeName, string date)
        {
            this.ph_office.Text = officeName;
            this.ph_title.Text = centerText;
            // The footer shows a resource string, then a space, then the date text as given.
            this.ph_printData.Text = Properties.Resources.Str04758 + " " + date;
        }
        #endregion

        #region center, left, bottom Text 설정

        // 출력 시 center Text 설정
        public void SetTopCenterText(string _text)
        {
            ph_title.Text = _text;
        }
        // 출력 시 좌측 Text 설정
        public void SetLeftCenterText(string _text)
        {
            ph_office.Text = _text;
        }
        // 출력 시 bottom Text 설정
        public void SetBottomCenterText(string _text)
        {
            ph_printData.Text = _text;
        }
        #endregion
    }
}

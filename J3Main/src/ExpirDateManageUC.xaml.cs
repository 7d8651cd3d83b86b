/*
 * Lists expiry-date records joined to product names and filters them by an optional created-date
 * range, product code or codes, and expiry-date range. The states of the two range checkboxes are
 * saved in the per-form user config and restored on load. RefreshSheet builds the main SQL query
 * and runs it, then collects the customer, office and storehouse codes found in the result. It
 * runs one lookup query per kind of code, writes the looked-up names into placeholder columns of
 * each row, and binds the table to the grid. RefreshSheet runs on load and whenever the Query
 * button is clicked.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using J3Main.Modules;
using J3Main.Properties;
using J3Main.UserControls;
using MjLib;
using System.Collections.Generic;
using MjWpfForms;
using MjWpfControls;
using DevExpress.Xpf.Docking.Base;

namespace J3Main
{
    [DesignTimeVisible(false)]
    public partial class ExpirDateManageUC 
    {
        #region 변수

        /// <summary>
        /// m_cfgForm holds per-form settings keyed by the control's type name. m_TableExiryDate is
        /// the last query result and becomes the grid's source.
        /// </summary>
        IConfigManager      m_cfgForm = null;
        IConfigManager      m_cfgGrid = null;
        DataTable           m_TableExiryDate    = null;

        #endregion

        #region 공통 : WINDOW(LOAD, PREVIEW, CLOSE)

        public ExpirDateManageUC()
        {
            InitializeComponent();

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            // This must run after the form config is loaded, because the grid config is looked up
            // by the form config's ID.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!InitControls())
            {
                Close();
                return;
            }

            RefreshSheet();
        }

        private bool InitControls()
        {
            // These values are written as bool text by chkTerm_Click and chkSearchExpirDate_Click,
            // and "False" is passed as the default.
            chkTerm.IsChecked = bool.Parse(m_cfgForm.GetValue("유통기한_기간조회", false.ToString()));
            chkSearchExpirDate.IsChecked = bool.Parse(m_cfgForm.GetValue("유통기한_유통기한조회", false.ToString()));

            return true;
        }

        /// <summary>
        /// Doubling each single quote lets the value sit inside a quoted SQL literal, so O'Neil
        /// becomes O''Neil.
        /// </summary>
        private static string EscapeSql(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }

        /// <summary>
        /// Splits a comma list, trims spaces and single quotes, drops empty pieces, and passes each
        /// piece through GMod.ConvertToInt. For example, " '12', '7' ," yields the pieces 12 and 7,
        /// giving "12,7" for an IN list.
        /// </summary>
        private static string ToCodeList(string codes)
        {
            return string.Join(",", codes.Split(',')
                .Select(s => s.Trim().Trim('\'').Trim())
                .Where(s => s.Length > 0)
                .Select(s => GMod.ConvertToInt(s).ToString())
                .ToArray());
        }

        private void RefreshSheet()
        {
            String strQuery = "";
            List<string> listWhere = new List<string>();

            if(chkTerm.IsChecked == true)
            {
                // The end date gets 23:59:59 appended so records created on the whole last day are
                // included; the start date has no time part.
                listWhere.Add(String.Format(" e.data_created BETWEEN '{0}' AND '{1} 23:59:59'", EscapeSql(dtpDate.Text1), EscapeSql(dtpDate.Text2)));
            }

            if(!String.IsNullOrEmpty(fbProduct.Code))
            {
                // A multi-code selection takes precedence over the single code, but it is only
                // consulted when Code is not empty.
                if(!String.IsNullOrEmpty(fbProduct.ResultMutiCode))
                {
                    listWhere.Add(String.Format(" e.pcode IN ({0})", ToCodeList(fbProduct.ResultMutiCode)));
                }
                else
                    listWhere.Add(String.Format(" e.pcode = {0}", GMod.ConvertToInt(fbProduct.Code)));

            }

            if (chkSearchExpirDate.IsChecked == true)
            {
                // Unlike the created-date filter, this range adds no time to the end date.
                listWhere.Add(String.Format(" e.expiry_date BETWEEN '{0}' AND '{1}'", EscapeSql(dtpDateExpiryDate.Text1), EscapeSql(dtpDateExpiryDate.Text2)));
            }

            // oname, cname and sname are selected as empty strings so the DataTable has columns to
            // fill after the lookups. slip_type numbers 0 to 4 map to labels, and any other value
            // becomes an empty string.
            strQuery = "SELECT p.name AS pname, p.norm AS pnorm, e.expiry_date, e.ocode, e.scode, e.ccode";
            strQuery += ", case";
            strQuery += " when e.slip_type = 0 then '기초재고' when e.slip_type = 1 then '매입'";
            strQuery += " when e.slip_type = 2 then '매출' when e.slip_type = 3 then '재고이동'";
            strQuery += " when e.slip_type = 4 then '재고수정'";
            strQuery += " ELSE '' END AS slip_type";
            strQuery += " , '' AS oname, '' AS cname, '' AS sname";
            strQuery += ", e.data_created";
            strQuery += " FROM expirydate AS e";
            strQuery += " INNER JOIN product_m AS p ON e.pcode = p.code";

            // Each fragment starts with a space, so joining them with " AND" gives, for example, "
            // WHERE e.pcode = 5 AND e.expiry_date BETWEEN ...".
            if(listWhere.Count > 0)
            {
                strQuery += " WHERE";
                for(int i=0; i<listWhere.Count; i++)
                {
                    strQuery += listWhere[i];

                    if (i < listWhere.Count - 1)
                    {
                        strQuery += " AND";
                    }
                }
            }

            strQuery += " ORDER BY e.data_created";

            m_TableExiryDate = GVar.Db.GetDataTable(strQuery);

            // The grid is cleared first, so an empty or failed query leaves it blank rather than
            // showing old rows.
            dataGrid1.ItemsSource = null;

            if (m_TableExiryDate != null && m_TableExiryDate.Rows.Count > 0)
            {
                // Codes are collected per row without removing duplicates. Empty values are
                // skipped so they never reach the IN lists.
                List<int> listCustomer = new List<int>();
                List<int> listOffice = new List<int>();
                List<int> listSrotage = new List<int>();

                for(int i=0; i<m_TableExiryDate.Rows.Count; i++)
                {
                    DataRow row = m_TableExiryDate.Rows[i];

                    if(row != null)
                    {
                        if (!String.IsNullOrEmpty(row["ccode"].ToString()))
                        {
                            listCustomer.Add(GMod.ConvertToInt(row["ccode"].ToString()));
                        }

                        if (!String.IsNullOrEmpty(row["scode"].ToString()))
                        {
                            listSrotage.Add(GMod.ConvertToInt(row["scode"].ToString()));
                        }

                        if (!String.IsNullOrEmpty(row["ocode"].ToString()))
                        {
                            listOffice.Add(GMod.ConvertToInt(row["ocode"].ToString()));
                        }
                    }
                }

                DataTable tbCustomer = null;
                DataTable tbOffice = null;
                DataTable tbSrotage = null;

                // Each lookup runs only when at least one code was found, which avoids an empty IN
                // ().
                if(listCustomer.Count > 0)
                {
                    strQuery = String.Format("SELECT c.code, c.comp_name, c.comp_alias, c.ocode FROM customers AS c WHERE c.code IN ({0}) GROUP BY c.code, c.comp_name, c.comp_alias, c.ocode"
                        , string.Join(",", listCustomer.ToArray()));

                    tbCustomer = GVar.Db.GetDataTable(strQuery);
                }

                if (listOffice.Count > 0)
                {
                    strQuery = String.Format("SELECT c.code, c.comp_name FROM offices AS c WHERE c.code IN ({0}) GROUP BY c.code, c.comp_name"
                        , string.Join(",", listOffice.ToArray()));

                    tbOffice = GVar.Db.GetDataTable(strQuery);
                }

                if (listSrotage.Count > 0)
                {
                    strQuery = String.Format("SELECT c.code, c.name FROM storehouses AS c WHERE c.code IN ({0}) GROUP BY c.code, c.name"
                        , string.Join(",", listSrotage.ToArray()));

                    tbSrotage = GVar.Db.GetDataTable(strQuery);
                }



                for(int i=0; i<m_TableExiryDate.Rows.Count; i++)
                {
                    DataRow row = m_TableExiryDate.Rows[i];
                    // DataTable.Select filters the lookup table by the row's code, and the first
                    // match is used. A row with no match or an empty code keeps its placeholder
                    // name as an empty string.
                    List<DataRow> rowCustomer = (tbCustomer != null && !String.IsNullOrEmpty(row["ccode"].ToString()))
                        ? tbCustomer.Select(String.Format("code = {0}", row["ccode"].ToString())).ToList() : new List<DataRow>();
                    List<DataRow> rowOffice = (tbOffice != null && !String.IsNullOrEmpty(row["ocode"].ToString()))
                        ? tbOffice.Select(String.Format("code = {0}", row["ocode"].ToString())).ToList() : new List<DataRow>();
                    List<DataRow> rowStorage = (tbSrotage != null && !String.IsNullOrEmpty(row["scode"].ToString()))
                        ? tbSrotage.Select(String.Format("code = {0}", row["scode"].ToString())).ToList() : new List<DataRow>();

                    if(rowCustomer.Count > 0)
                    {
                        // For customers the alias is shown, not comp_name.
                        row["cname"] = rowCustomer[0]["comp_alias"].ToString();
                    }

                    if (rowOffice.Count > 0)
                    {
                        row["oname"] = rowOffice[0]["comp_name"].ToString();
                    }

                    if (rowStorage.Count > 0)
                    {
                        row["sname"] = rowStorage[0]["name"].ToString();
                    }
                }

                // The table is bound only when it has rows.
                dataGrid1.ItemsSource = m_TableExiryDate;
            }

            // A null result and a zero-row result both show the no-rows message.
            if(m_TableExiryDate == null || m_TableExiryDate.Rows.Count == 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false);
            }
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
        }

        private void Window_Closing(object sender, ItemCancelEventArgs e)
        {
            // The form config is passed to the shared closing step.
            ClosingCommon(m_cfgForm);
        }

        #endregion

        #region btnClick

        /// <summary>
        /// Re-runs the query with the current filter controls.
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet();
        }


        #endregion

        #region 일반 : 이벤트

        private void dtpTradeDate_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
        }

        #endregion

        #region SHEET

        private void tableView1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        private void tableView1_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
        }

        #endregion



        #region FIND_CONTROL

        private void fbProduct_AfterFind(object sender, bool succ)
        {
        }

        private void fbProduct_GotFocus(object sender, RoutedEventArgs e)
        {
        }
        #endregion

        private void chkSearchExpirDate_Click(object sender, RoutedEventArgs e)
        {
            // The checkbox state is saved as soon as it is clicked, so InitControls restores it
            // the next time the control is created.
            m_cfgForm.SetValue("유통기한_유통기한조회", chkSearchExpirDate.IsChecked.ToString());
        }

        private void chkTerm_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("유통기한_기간조회", chkTerm.IsChecked.ToString());
        }
    }
}

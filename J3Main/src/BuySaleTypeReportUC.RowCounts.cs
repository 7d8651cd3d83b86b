/*
 * Fills the "cnt" column of m_dtTable in place with a count for each row. count_Row gives each row
 * the length of the run of consecutive rows that share its value in the given column, so the table
 * must already be ordered by that column. count_Row_Sum copies the count from text already stored
 * in a column. Neither method changes anything when the table is empty.
 */
using DevExpress.Xpf.Printing;
using MjLib;
using MjWpfForms;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using System.Data.OleDb;
using System.ComponentModel;
using DevExpress.Utils;
using DevExpress.Xpf.Charts;
using DevExpress.Xpf.Grid;
using DevExpress.XtraReports.UI;
using System.Data.SqlClient;

namespace J3Main
{
    /// <summary>
    /// BuySaleTypeReportUC.xaml에 대한 상호 작용 논리
    /// </summary>

    public partial class BuySaleTypeReportUC : MdiChildCommon
    {
        
        // 전표번호 count
        public void count_Row(string Column)
        {
            string str = string.Empty;
            int cnt = 0;
            int index = 0;
            if (m_dtTable.Rows.Count > 0)
            {
                str = m_dtTable.Rows[0][Column].ToString();

                // Runs are closed late. Each row first gets a running cnt+1. When a new value
                // appears, rows index..index+cnt get the finished count, which also stamps the new
                // run's first row until later steps overwrite it. Example A,A,B: row1 reaches 3,
                // then at B rows 0–2 get 2, and the last row gets 1.
                for (int i = 0; i < m_dtTable.Rows.Count; i++)
                {

                    if (i != m_dtTable.Rows.Count - 1)
                    {
                        if (str == m_dtTable.Rows[i][Column].ToString())
                        {
                            cnt++;
                        }
                        else
                        {
                            for (int j = index; j <= index + cnt; j++)
                            {
                                m_dtTable.Rows[j]["cnt"] = cnt;
                            }
                            index += cnt;
                            cnt = 1;
                            str = m_dtTable.Rows[i][Column].ToString();
                        }
                    }
                    else
                    {
                        // On the last row cnt has not yet been incremented for that row, so the
                        // closing run is written as cnt + 1.
                        if (str == m_dtTable.Rows[i][Column].ToString())
                        {
                            for (int j = index; j <= index + cnt; j++)
                            {
                                m_dtTable.Rows[j]["cnt"] = cnt + 1;
                            }
                        }
                        else
                        {
                            for (int j = index; j <= index + cnt; j++)
                            {
                                m_dtTable.Rows[j]["cnt"] = cnt;
                            }
                            cnt = 1;
                            m_dtTable.Rows[i]["cnt"] = cnt;   // 마지막 행
                            return;
                        }
                    }
                    m_dtTable.Rows[i]["cnt"] = cnt + 1;
                    
                }
            }
        }

        public void count_Row_Sum(string Column)
        {
            if (m_dtTable.Rows.Count > 0)
            {
                for (int i = 0; i < m_dtTable.Rows.Count; i++)
                {
                    // Strips the "전체(" and "건)" wrapper, so "전체(12건)" becomes "12"; text without
                    // the wrapper is copied unchanged.
                    m_dtTable.Rows[i]["cnt"] = m_dtTable.Rows[i][Column].ToString().Replace("전체(", "").Replace("건)", "");
                }
            }
        }
        
    }
}

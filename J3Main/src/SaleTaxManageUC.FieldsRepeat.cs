/*
 * Shared form state: m_key_code at -1 means queries use the search filters, and any other value
 * means one sale master, reset after one query; also the result tables and a print-sum flag.
 */
using MjLib;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using MjWpfForms;
using System.ComponentModel;
using DevExpress.Xpf.Grid;
using System.Windows.Markup;


namespace J3Main {
    /// <summary>
    /// SaleTaxManageUC.xaml에 대한 상호 작용 논리를 제공합니다.
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class SaleTaxManageUC : MdiChildCommon {
        int m_key_code = -1;
        int m_SaleMastUpdateNo = -1;

        DataTable m_dtTable = null;
        DataTable m_dtTable_Select = null;

        bool m_bPrnSum = false;
    }
}

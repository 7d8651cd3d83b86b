using System.Printing;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using MjLib;
using MjLib.DB;
using MjWpfForms;
using Oracle.ManagedDataAccess.Client;
using System.Windows;
using DevExpress.Xpf.Printing;
using ICSharpCode.SharpZipLib.Zip;
using DevExpress.Xpf.Editors;
using J3Main.Modules;

namespace J3Main
{
    /// <summary>
    /// OrderInvoiceOutputManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class OrderInvoiceOutputManageUC : MdiChildCommon
    {

    }
}

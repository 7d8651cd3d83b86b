/*
 * Holds static state shared by every MainWindow instance: a wait dialog reference, a typed
 * accessor for the application's main window, and two private strings in the CTI region.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using MjWpfForms;
using System.Data;
using System.Data.Odbc;
using System.Data.SqlClient;
using System.IO.Ports;
using MjLib;
using MjLib.DB;
using DevExpress.XtraEditors;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using DevExpress.XtraReports.UI;
using System.Drawing;
using System.Windows.Threading;
using DevExpress.Xpf.Grid;
using System.Net.Http;
using Newtonsoft.Json;
using System.Net.Http.Headers;
using System.Net.Mail;
using ICSharpCode.SharpZipLib.Zip;
using System.Windows.Media.Animation;
using DataTable = System.Data.DataTable;
using MjWpfForms.ZipCode;
using J3Main;
using Point = System.Windows.Point;

namespace J3Main
{
    /// <summary>
    /// MainWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Static and initially null, so it stays null until something assigns it and one reference
        /// is shared by all instances.
        /// </summary>
        public static MjWpfForms.WaitDialog LoadingDialog = null;

        /// <summary>
        /// The running main window (Application.Current.MainWindow).
        /// </summary>
        public static MainWindow theMainWindow { get { return (MainWindow)Application.Current.MainWindow; } }

        #region CTI 관련
        /// <summary>
        /// Both start as String.Empty, so reading them before any assignment gives an empty string
        /// rather than null.
        /// </summary>
        private static string m_sMyTelNum = String.Empty;
        private static string m_sCallerID = String.Empty;
        #endregion
    }
}

/*
 * Adds to the window class a shared folder path under the application's base directory and a
 * nested record pairing an integer key with a store name.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using Oracle.ManagedDataAccess.Client;
using static ICSharpCode.SharpZipLib.Zip.ExtendedUnixData;

namespace J3Main
{
    /// <summary>
    /// ProductSetSaveWindow.xaml에 대한 상호작용 논리
    /// </summary>
    public partial class ProductSetSaveWindow : Window
    {
        /// <summary>
        /// Static, so it is computed once when the class initializes and every window instance
        /// shares the same path.
        /// </summary>
        private static string m_sLocalFilePathBrinelix =
        AppDomain.CurrentDomain.BaseDirectory + @"\Amazon";

        public partial class StoreItem
        {
            public int key_code { get; set; }
            public string store_name { get; set; }
        }
    }
}

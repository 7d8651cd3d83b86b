/*
 * Supplies a static folder path under the application's base directory for this window.
 */
using System;
using System.Windows;

namespace J3Main
{
    public partial class ProductMutilSaveWindow : Window
    {
        /// <summary>
        /// Set once, when the class is first initialized.
        /// </summary>
        private static string m_sLocalFilePathBrinelix = AppDomain.CurrentDomain.BaseDirectory + @"\Amazon";
    }
}

/*
 * Holds a static folder path and two nested types, a store record and a two-value mode enum, for
 * the product save window.
 */
using System;
using System.Windows;

namespace J3Main
{
    public partial class ProductSaveWindow : Window
    {
        /// <summary>
        /// Computed once per process by appending a subfolder name to the application's base
        /// directory.
        /// </summary>
        private static string m_sLocalFilePathBrinelix = AppDomain.CurrentDomain.BaseDirectory + "\\Amazon";

        public class StoreItem
        {
            public int key_code { get; set; }
            public string store_name { get; set; }
        }
        private enum BoxMode
        {
            BORU, BOX
        }
    }
}
